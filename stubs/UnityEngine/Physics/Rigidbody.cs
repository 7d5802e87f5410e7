// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps its settings; nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }
}
