// Stand-in for LTDescr (LeanTween): one tween; reads its start value when it first plays, sets the value each frame
// (linear, or shaped by an AnimationCurve) and calls its update and completion callbacks.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject m_target;
    internal readonly float m_time;
    internal float m_passed;
    // Reads the start value and gives back the setter of one eased ratio, which returns the value reported to onUpdate.
    private readonly Func<Func<float, float>> m_start;
    private Func<float, float> m_apply;
    private AnimationCurve m_curve;
    private Action<float> m_onUpdate;
    private Action m_onComplete;

    internal LTDescr(GameObject target, float time, Func<Func<float, float>> start)
    {
        m_target = target;
        m_time = time;
        m_start = start;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    /// The curve maps the time ratio (0 to 1) to the share of the way from start to end.
    public LTDescr setEase(AnimationCurve easeCurve)
    {
        m_curve = easeCurve;
        return this;
    }

    /// True when its target object is gone.
    internal bool TargetLost => !ReferenceEquals(m_target, null) && m_target == null;

    /// Plays dt more seconds; true when it has ended (after its completion callback).
    internal bool Advance(float dt)
    {
        if (m_apply == null)
        {
            m_apply = m_start();
        }
        m_passed += dt;
        // Within a tenth of a millisecond of the end counts as the end, so float sums of frame times still finish.
        float ratio = m_time > 0f && m_passed < m_time - 1e-4f ? Mathf.Clamp01(m_passed / m_time) : 1f;
        float eased = m_curve != null ? m_curve.Evaluate(ratio) : ratio;
        float reported = m_apply(eased);
        m_onUpdate?.Invoke(reported);
        if (ratio < 1f)
        {
            return false;
        }
        m_onComplete?.Invoke();
        return true;
    }
}
