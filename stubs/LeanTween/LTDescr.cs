// Stand-in for LeanTween's LTDescr: one tween and its settings (delay, easing curve, completion), set by chained calls.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject gameObject;
    readonly float to;
    readonly float time;
    readonly Func<float> readFrom;
    readonly Action<float> apply;
    float from;
    float delay;
    float passed;
    bool started;
    AnimationCurve curve;
    Action onComplete;

    internal LTDescr(GameObject gameObject, float to, float time, Func<float> readFrom, Action<float> apply)
    {
        this.gameObject = gameObject;
        this.to = to;
        this.time = time;
        this.readFrom = readFrom;
        this.apply = apply;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(AnimationCurve easeCurve)
    {
        curve = easeCurve;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Moves the tween on by dt; true when it has reached its end. The start value is read when the delay is over.
    internal bool Advance(float dt)
    {
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return false;
            started = true;
            from = readFrom();
            dt = -delay;
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float eased = curve != null ? curve.Evaluate(ratio) : ratio;
        apply(from + (to - from) * eased);
        return ratio >= 1f;
    }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
    }
}
