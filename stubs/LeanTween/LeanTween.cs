// Stand-in for LeanTween (LeanTween): starts the tweens src uses and advances them on Engine.OnFrameUpdate by
// Time.deltaTime; a tween stops when cancelled, when done, or when its object is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnFrameUpdate += Update;
        // Engine.OnReset drops every running tween without calling its update or completion
        // callbacks; LeanTween itself has no such hook, so its tweens end only when done,
        // cancelled or when their object is gone.
        Engine.OnReset += s_tweens.Clear;
    }

    /// From one number to another; setOnUpdate receives the value.
    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, () => r => from + (to - from) * r);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return r =>
            {
                t.localScale = Vector3.LerpUnclamped(from, to, r);
                return r;
            };
        });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.localPosition;
            return r =>
            {
                t.localPosition = Vector3.LerpUnclamped(from, to, r);
                return r;
            };
        });
    }

    /// Moves the anchored position.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, () =>
        {
            Vector3 from = rectTrans.anchoredPosition3D;
            return r =>
            {
                rectTrans.anchoredPosition3D = Vector3.LerpUnclamped(from, to, r);
                return r;
            };
        });
    }

    /// Changes sizeDelta.
    public static LTDescr size(RectTransform rectTrans, Vector2 to, float time)
    {
        return Add(rectTrans.gameObject, time, () =>
        {
            Vector2 from = rectTrans.sizeDelta;
            return r =>
            {
                rectTrans.sizeDelta = from + (to - from) * r;
                return r;
            };
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, time, () =>
        {
            float from = canvasGroup.alpha;
            return r =>
            {
                canvasGroup.alpha = from + (to - from) * r;
                return canvasGroup.alpha;
            };
        });
    }

    /// Stops every tween on that object, without calling their completion.
    public static void cancel(GameObject gameObject)
    {
        s_tweens.RemoveAll(d => !ReferenceEquals(d.m_target, null) && d.m_target == gameObject);
    }

    private static LTDescr Add(GameObject target, float time, Func<Func<float, float>> start)
    {
        var d = new LTDescr(target, time, start);
        s_tweens.Add(d);
        return d;
    }

    private static void Update()
    {
        float dt = Time.deltaTime;
        foreach (var d in s_tweens.ToArray())
        {
            // Cancelled by an earlier tween's callback this frame.
            if (!s_tweens.Contains(d))
            {
                continue;
            }
            if (d.TargetLost || d.Advance(dt))
            {
                s_tweens.Remove(d);
            }
        }
    }
}
