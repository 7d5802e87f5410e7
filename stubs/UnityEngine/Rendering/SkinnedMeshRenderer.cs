// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a Renderer of a skinned mesh; keeps nothing more.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
