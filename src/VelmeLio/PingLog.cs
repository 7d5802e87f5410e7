using System.Collections.Generic;
using VelmeLio.DataObjects;

namespace VelmeLio
{
	/// <summary>
	/// The answers to the last radar ping, each shown once in the combat log.
	/// </summary>
	public class PingLog
	{
		private static PingLog m_instance;

		private readonly List<PingResponse> m_entries = new List<PingResponse>();

		public static PingLog Instance
		{
			get
			{
				if (m_instance == null) m_instance = new PingLog();
				return m_instance;
			}
		}

		public void Clear()
		{
			m_entries.Clear();
		}

		/// <summary>
		/// A responder that already answered since the last Clear is not listed again.
		/// </summary>
		public void AddEntry(PingResponse response)
		{
			if (m_entries.Exists(e => e.Id == response.Id)) return;
			m_entries.Add(response);
			CombatLog.Log("Ping", "n", response.Id, "v", "at " + response.Distance.ToString("F1"), "n",
				response.Hackable ? "hackable" : "not hackable", response.Hackable ? "t" : "n");
		}
	}
}
