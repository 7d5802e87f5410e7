using System;
using System.Collections.Generic;
using System.Text;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio
{
	/// <summary>
	/// The combat log: coloured lines, told to its listeners as they come.
	/// </summary>
	public class CombatLog
	{
		/// <summary>
		/// Style codes: a actor, n normal, v value, t highlight, w warning.
		/// </summary>
		private static readonly Dictionary<string, Color> m_styles = new Dictionary<string, Color>
		{
			{ "a", new Color(1f, 0.8f, 0.3f) },
			{ "n", new Color(0.9f, 0.9f, 0.9f) },
			{ "v", new Color(0.4f, 0.8f, 1f) },
			{ "t", new Color(1f, 0.5f, 0.1f) },
			{ "w", new Color(1f, 0.3f, 0.3f) },
		};

		private static CombatLog m_instance;

		private readonly List<Action<string>> m_onAdd = new List<Action<string>>();

		public static CombatLog Instance
		{
			get
			{
				if (m_instance == null) m_instance = new CombatLog();
				return m_instance;
			}
		}

		/// <summary>
		/// Pairs of text and style code, e.g. Log(name, "a", "takes", "n", "5", "v"); a text without a
		/// code, or with an unknown one, is normal.
		/// </summary>
		public static void Log(params string[] parts)
		{
			var line = new StringBuilder();
			for (int i = 0; i < parts.Length; i += 2)
			{
				Color color;
				string code = i + 1 < parts.Length ? parts[i + 1] : "n";
				if (!m_styles.TryGetValue(code, out color)) color = m_styles["n"];
				if (line.Length > 0) line.Append(' ');
				line.Append(new ColorizedString(parts[i], color).ToColorRichText());
			}
			Instance.add(line.ToString());
		}

		/// <summary>
		/// Replaces %v with the value and %a with the actor's name.
		/// </summary>
		public static string FormatVerbose(string template, object value, string actor)
		{
			return template.Replace("%v", Convert.ToString(value)).Replace("%a", actor);
		}

		/// <summary>
		/// onAdd gets each new line. The log never replaces its text (a listener such as the heads-up
		/// keeps lines of its own), so onReplace is never called.
		/// </summary>
		public void AddTextChangeListener(Action<string> onReplace, Action<string> onAdd)
		{
			m_onAdd.Add(onAdd);
		}

		private void add(string line)
		{
			foreach (var listener in m_onAdd.ToArray())
			{
				// Listeners of destroyed objects are dropped.
				if (listener.Target is UnityEngine.Object owner && owner == null)
				{
					m_onAdd.Remove(listener);
					continue;
				}
				listener(line);
			}
		}
	}
}
