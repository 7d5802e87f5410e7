// Stand-in for UnityEngine.Material (Unity engine): a shader reference and properties kept by name; unset colours read white.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Shader shader;

        /// <summary>A blank placeholder (the Resources loader names it).</summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
        }

        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void SetColor(string name, Color value) => m_colors[name] = value;
    }
}
