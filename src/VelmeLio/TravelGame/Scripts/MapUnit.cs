using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.TravelGame.Scripts {
	/**
	 * Basic unit information for map unit, i.e. miles to display.
	 */
	public class MapUnit {
		private string m_unit;
		// convert unit square to scaled unit
		private float m_scale;

		public MapUnit(string unit, float scale) {
			m_unit = unit;
			m_scale = scale;
		}

		public string DistanceString(float distance) {
			// The unit follows the whole number, so distance 3.4 with scale 10 and unit "mi" gives
			// "34 mi".
			return (distance * m_scale).ToString("F0") + " " + m_unit;
		}

		public float Scale {
			get { return m_scale; }
		}
	}
}
