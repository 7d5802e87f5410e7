using TMPro;
using UnityEngine;

namespace VelmeLio
{
	/// <summary>
	/// The heads-up text: its last lines are kept across scenes and shown by the HeadsUp in view.
	/// </summary>
	public class HeadsUp : MonoBehaviour
	{
		public const int MaxLines = 6;

		public TextMeshProUGUI text;

		private static string m_text = string.Empty;
		private static HeadsUp m_view;

		/// <summary>
		/// clear replaces the text instead of adding to it; enter ends the line.
		/// </summary>
		public static void Write(string text, bool clear = false, bool enter = true)
		{
			if (clear) m_text = string.Empty;
			m_text += text;
			if (enter) m_text += "\n";

			// Only the last MaxLines lines stay.
			var lines = m_text.Split('\n');
			int complete = lines.Length - 1;
			if (complete > MaxLines)
			{
				m_text = string.Join("\n", lines, complete - MaxLines, MaxLines + 1);
			}
			if (m_view != null) m_view.show();
		}

		public static void WriteClear(string text)
		{
			Write(text, true);
		}

		void Awake()
		{
			if (text == null) text = GetComponent<TextMeshProUGUI>();
		}

		void OnEnable()
		{
			m_view = this;
			show();
		}

		void OnDisable()
		{
			if (m_view == this) m_view = null;
		}

		private void show()
		{
			text.text = m_text.TrimEnd('\n');
		}
	}
}
