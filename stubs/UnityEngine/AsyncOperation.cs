// Stand-in for UnityEngine.AsyncOperation (Unity engine): a scene load or unload that finishes at the next frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_completed;

        public bool isDone { get; private set; }

        public float progress => isDone ? 1f : 0f;

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        /// <summary>Raised when done; a handler added afterwards is called at once, as in Unity.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove => m_completed -= value;
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> handlers = m_completed;
            m_completed = null;
            Lifecycle.Raise(handlers, this);
        }
    }
}
