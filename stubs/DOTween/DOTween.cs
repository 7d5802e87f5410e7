// Stand-in for DG.Tweening.DOTween (DOTween): settings, the To and Sequence factories, and the loop that advances every
// playing tween on Engine.OnFrameUpdate by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        ErrorsOnly
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_playing = new List<Tween>();

        /// With safe mode a tween whose target or setter fails is killed instead of throwing.
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.Default;

        static DOTween()
        {
            Engine.OnFrameUpdate += Update;
            Engine.OnReset += s_playing.Clear;
        }

        /// Tweens are never recycled here, so the first setting has no effect.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            DOTween.useSafeMode = useSafeMode;
            DOTween.logBehaviour = logBehaviour;
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Play(new Vector3Tweener(null, getter, setter, endValue, duration, -1, false));
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            s_playing.Add(tween);
            return tween;
        }

        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var tween in s_playing.ToArray())
            {
                bool done;
                if (tween.m_inSequence || tween.TargetLost)
                {
                    done = true;
                }
                else if (useSafeMode)
                {
                    try
                    {
                        done = tween.Advance(dt);
                    }
                    catch (Exception e)
                    {
                        if (logBehaviour != LogBehaviour.ErrorsOnly)
                        {
                            Debug.LogWarning("DOTween: a tween was killed because its target or setter failed: " + e.Message);
                        }
                        done = true;
                    }
                }
                else
                {
                    done = tween.Advance(dt);
                }
                if (done)
                {
                    s_playing.Remove(tween);
                }
            }
        }
    }
}
