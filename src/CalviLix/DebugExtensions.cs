using System.Collections.Generic;
using System.Text;
using CalviLix.Util;
using TMPro;
using UnityEngine;

namespace CalviLix
{
    /// <summary>
    /// Named debug values. In the game's developer mode the shown ones are listed on one label,
    /// "name: value" a line, under the scene's "_canvas" when there is one.
    /// </summary>
    public static class DebugExtensions
    {
        private static readonly Dictionary<string, string> m_values = new Dictionary<string, string>();
        private static TextMeshProUGUI m_label;

        static DebugExtensions()
        {
            VelmeLio.Game.OnDeveloperModeChanged += on => refresh();
        }

        /// <summary>
        /// show keeps the value on the label; log also logs it in developer mode.
        /// </summary>
        public static void Param(string label, object value, bool show = true, bool log = false)
        {
            string text = value != null ? value.ToString() : "null";
            string old;
            if (show && (!m_values.TryGetValue(label, out old) || old != text))
            {
                m_values[label] = text;
                refresh();
            }
            if (log && VelmeLio.Game.DeveloperMode)
            {
                ULog.Log(label + ": " + text, ULog.Verbose.Debug, "Param");
            }
        }

        private static void refresh()
        {
            if (!VelmeLio.Game.DeveloperMode || m_values.Count == 0)
            {
                if (m_label != null) m_label.gameObject.SetActive(false);
                return;
            }
            // The label goes with its scene and is made again when needed.
            if (m_label == null)
            {
                var go = new GameObject("_debugParams");
                GameObject canvas = GameObject.Find("_canvas");
                if (canvas != null) go.transform.SetParent(canvas.transform, false);
                m_label = go.AddComponent<TextMeshProUGUI>();
            }
            var sb = new StringBuilder();
            foreach (var pair in m_values)
            {
                sb.Append(pair.Key).Append(": ").Append(pair.Value).Append('\n');
            }
            m_label.gameObject.SetActive(true);
            m_label.text = sb.ToString().TrimEnd('\n');
        }
    }
}
