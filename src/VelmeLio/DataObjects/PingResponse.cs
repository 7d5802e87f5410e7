/*
 * Builds the record one ping returns: distance, hackable flag, and an id generated by a Random
 * seeded with the given hash, so equal hashes give equal ids.
 */
using CalviLix.Util;
using System;
using System.Text;

namespace VelmeLio.DataObjects
{
	public class PingResponse
	{
		private string m_id;
		private float m_distance;
		private Random m_rand;
		private bool m_hackable;

		public PingResponse(bool hackable, float distance, int hash)
		{
			ULog.Log("new ping response from " + hash, ULog.Verbose.Debug, "PING");
			m_rand = new Random(hash);
			m_hackable = hackable;
			m_id = generateId(m_rand.Next(26*26*26*26, Int32.MaxValue));
			m_distance = distance;
		}


		public string Id { get { return m_id; } }
		public bool Hackable { get { return m_hackable; } }
		public float Distance { get { return m_distance; } }

		private string generateId(int value)
		{
			StringBuilder sb = new StringBuilder();
			while (value > 0) {
				if (m_rand.Next() % 2 == 0)
				{
					sb.Append((char)('A' + value % 26));
					value /= 26;
				}
				else {
					sb.Append((char)('0' + value % 10));
					value /= 10;
				}
			}
			// The value is at least 26^4, which needs five characters even when every step divides
			// by 26, so the dash lands at index 1 to Length-2 and never at either end.
			int dashPosition = m_rand.Next(1, sb.Length - 1);
			sb.Insert(dashPosition, '-');
			return sb.ToString();
		}
	}
}
