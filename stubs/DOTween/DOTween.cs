// Stand-in for DG.Tweening.DOTween (DOTween): Init, the To and Sequence factories, and the loop that advances every
// playing tween on Engine.OnFrameUpdate by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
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

        static DOTween()
        {
            Engine.OnFrameUpdate += Update;
            Engine.OnReset += s_playing.Clear;
        }

        /// Tweens are never recycled, and a failing tween throws like any other code, so the settings have no effect.
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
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
                if (tween.m_inSequence || tween.TargetLost || tween.Advance(dt))
                {
                    s_playing.Remove(tween);
                }
            }
        }
    }
}
