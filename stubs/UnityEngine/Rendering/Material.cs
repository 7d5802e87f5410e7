// Stand-in for UnityEngine.Material (Unity engine): a shader reference and properties kept by name; unset colours read white.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Shader shader;
        public int renderQueue = -1;

        /// <summary>A blank placeholder (the Resources loader names it).</summary>
        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void SetColor(string name, Color value) => m_colors[name] = value;

        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out Texture t) ? t : null;

        public void SetTexture(string name, Texture value) => m_textures[name] = value;
    }
}
