using System;
using System.Collections.Generic;
namespace CalviLix.Util
{
    /// <summary>
    /// A class used with [async / await]. This class acts sort of like
    /// a Task, but it uses an action based system to handle down-the-pipeline
    /// callbacks. This should work nicely with CoroutineMonoBehaviors, but it's
    /// completely decoupled from unity dependancies so the callbacks are on
    /// managed by the user.
    /// </summary>
    /// <typeparam name="T">
    /// The return result type for this action
    /// </typeparam>
    public class AsyncAction<T>
    {
        private AsyncAction<T> m_subAction;
        private bool m_complete;
        private T m_result;

        public AsyncAction<T> SubAction
        {
            get { return m_subAction; }
            set { m_subAction = value; }
        }

        /// <summary>
        /// An optional arg map that can be used to send and receive arguments.
        /// </summary>
        public Dictionary<String, object> Arguments = new Dictionary<string, object>();

        public delegate void OnCompleteAction(T result);
        private event OnCompleteAction OnCompleteEvent;

        public AsyncAction()
        {

        }

        /// <summary>
        /// Validates this action and sets the callback. 
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public AsyncAction<T> OnComplete(OnCompleteAction action)
        {
            // A callback registered after completion runs at once with the stored result.
            if (m_complete)
            {
                action(m_result);
            }
            else
            {
                OnCompleteEvent += action;
            }
            // Returns this so calls can be chained.
            return this;
        }

        internal void complete(T result)
        {
            // The flag is set before callbacks run, so OnComplete called from inside a callback
            // runs its callback at once.
            m_complete = true;
            m_result = result;

            // With a sub-action set, completion is forwarded to it and this action's own callbacks
            // are not raised.
            if (m_subAction != null)
            {
                m_subAction.complete(result);
            }
            else if(OnCompleteEvent != null)
            {
                OnCompleteEvent(result);
            }
        }
    }
}
