// Stand-in for GoKit's GoTweenConfig: what a tween changes and how, built by chained calls.
using UnityEngine;

public class GoTweenConfig
{
    internal GoEaseType easeType = Go.defaultEaseType;

    internal bool hasScale;
    internal Vector3 scaleEnd;
    internal bool scaleRelative;

    internal GoSpline scalePathSpline;
    internal bool scalePathRelative;

    internal bool hasShake;
    internal Vector3 shakeAmount;
    internal int shakeFrameMod = 1;
    internal bool shakeUseLocal;

    // Scales uniformly to endValue (or by endValue when relative).
    public GoTweenConfig scale(float endValue, bool isRelative)
    {
        hasScale = true;
        scaleEnd = new Vector3(endValue, endValue, endValue);
        scaleRelative = isRelative;
        return this;
    }

    // Scales along the spline's points (offsets from the start scale when relative).
    public GoTweenConfig scalePath(GoSpline path, bool isRelative)
    {
        scalePathSpline = path;
        scalePathRelative = isRelative;
        return this;
    }

    // Shakes the rotation (the one GoShakeType) by up to shakeMagnitude degrees, a new offset every
    // frameMod frames, in world or local terms.
    public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType type, int frameMod, bool useLocalProperties)
    {
        hasShake = true;
        shakeAmount = shakeMagnitude;
        shakeFrameMod = Mathf.Max(1, frameMod);
        shakeUseLocal = useLocalProperties;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType type)
    {
        easeType = type;
        return this;
    }
}
