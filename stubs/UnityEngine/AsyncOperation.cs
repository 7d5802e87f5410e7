// Stand-in for UnityEngine.AsyncOperation (Unity engine): a scene load or unload that finishes at the next frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone
 { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
