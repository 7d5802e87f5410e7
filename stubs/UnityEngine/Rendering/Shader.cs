// Stand-in for UnityEngine.Shader (Unity engine): a named shader; nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name, made on first use (one instance per name).</summary>
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }
    }
}
