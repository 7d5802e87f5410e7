// Stand-in for UnityEngine.Shader (Unity engine): a named shader; nothing is compiled.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
