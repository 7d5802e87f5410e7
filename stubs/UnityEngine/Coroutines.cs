// Stand-in internals (Unity engine): the coroutine scheduler and Invoke timers that Engine steps each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps started coroutines in one static list, each one driving a stack of enumerators: a
    /// yielded IEnumerator is pushed and run inline, a finished one is popped, and any other value
    /// becomes the wait that Resume tests after Update or at end of frame. Resume finishes and
    /// prunes coroutines whose owner is destroyed or inactive. Invokes fires named calls by
    /// reflection once a later frame reaches their due time.
    /// </summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, as StartCoroutine does.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_running.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.m_wait = null;
            while (!c.m_done)
            {
                if (c.m_stack.Count == 0)
                {
                    Finish(c);
                    foreach (Coroutine waiter in s_running.ToArray())
                    {
                        if (!waiter.m_done && ReferenceEquals(waiter.m_wait, c))
                        {
                            Step(waiter);
                        }
                    }
                    return;
                }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_owner);
                    Finish(c);
                    return;
                }
                if (c.m_done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                if ((y is Coroutine other && other.m_done) || (y is AsyncOperation op && op.isDone))
                {
                    continue;
                }
                c.m_wait = y;
                c.m_waitFrame = Engine.FrameCount;
                c.m_waitUntil = y is WaitForSeconds w ? Engine.s_time + w.m_seconds : 0;
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.m_wait)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Engine.FrameCount > c.m_waitFrame && Engine.s_time + Engine.Epsilon >= c.m_waitUntil;
                case Coroutine other:
                    return other.m_done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Engine.FrameCount > c.m_waitFrame;
            }
        }

        private static bool OwnerAlive(Coroutine c) =>
            !c.m_owner.m_destroyed && c.m_owner.m_gameObject != null && c.m_owner.m_gameObject.activeInHierarchy;

        /// <summary>After Update: resumes every coroutine whose wait is over.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done)
                {
                    continue;
                }
                if (!OwnerAlive(c))
                {
                    Finish(c);
                }
                else if (endOfFrame ? c.m_wait is WaitForEndOfFrame : Ready(c))
                {
                    Step(c);
                }
            }
            s_running.RemoveAll(c => c.m_done);
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            c.m_stack.Clear();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running)
            {
                if (ReferenceEquals(c.m_owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running)
            {
                Finish(c);
            }
            s_running.Clear();
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public int frame;
            public bool done;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_entries.Add(new Entry { owner = owner, method = method, due = Engine.s_time + time, frame = Engine.FrameCount });
        }

        /// <summary>Calls every Invoke whose time has come (not in the frame it was scheduled).</summary>
        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.done)
                {
                    continue;
                }
                if (e.owner.m_destroyed)
                {
                    e.done = true;
                    continue;
                }
                if (Engine.FrameCount <= e.frame || Engine.s_time + Engine.Epsilon < e.due)
                {
                    continue;
                }
                e.done = true;

                // A name with no parameterless method is skipped silently, because Call returns
                // null for a null method; Unity instead logs an error that the method couldn't be
                // called.
                Lifecycle.Call(e.owner, Messages.Find(e.owner.GetType(), e.method));
            }
            s_entries.RemoveAll(e => e.done);
        }

        internal static void Clear() => s_entries.Clear();
    }
}
