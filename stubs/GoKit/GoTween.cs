// Stand-in for GoKit's GoTween: moves one Transform's scale (to a value, or along a GoSpline) or
// shakes its rotation over a duration, with the config's ease. Start values are taken when the
// tween first runs, so a tween in a chain starts from where the one before it ended.
using UnityEngine;

public abstract class AbstractGoTween
{
    internal GoUpdateType updateType = Go.defaultUpdateType;

    // Advances by deltaTime seconds; true once finished.
    internal abstract bool update(float deltaTime);

    internal abstract bool hasTarget(Transform target);
}

public class GoTween : AbstractGoTween
{
    static readonly System.Random s_random = new System.Random(0);

    Transform m_target;
    float m_duration;
    GoTweenConfig m_config;
    float m_elapsed;
    bool m_started;
    int m_frames;
    Vector3 m_startScale;
    Vector3 m_startEulers;

    public GoTween(Transform target, float duration, GoTweenConfig config)
    {
        m_target = target;
        m_duration = duration;
        m_config = config;
    }

    internal override bool hasTarget(Transform target)
    {
        return m_target == target;
    }

    internal override bool update(float deltaTime)
    {
        if (m_target == null)
        {
            return true;
        }
        if (!m_started)
        {
            m_started = true;
            m_startScale = m_target.localScale;
            m_startEulers = m_config.shakeUseLocal ? m_target.localEulerAngles : m_target.eulerAngles;
        }
        m_elapsed = Mathf.Min(m_elapsed + deltaTime, m_duration);
        float t = (m_duration > 0f) ? m_elapsed / m_duration : 1f;
        float e = Ease(m_config.easeType, t);

        if (m_config.hasScale)
        {
            Vector3 end = m_config.scaleRelative ? m_startScale + m_config.scaleEnd : m_config.scaleEnd;
            m_target.localScale = m_startScale + (end - m_startScale) * e;
        }
        if (m_config.scalePathSpline != null)
        {
            Vector3 point = m_config.scalePathSpline.getPoint(e);
            m_target.localScale = m_config.scalePathRelative ? m_startScale + point : point;
        }
        if (m_config.hasShake && (t >= 1f || m_frames % m_config.shakeFrameMod == 0))
        {
            // A new random offset every frameMod frames, shrinking to none at the end.
            Vector3 amount = m_config.shakeAmount * (1f - t);
            Vector3 eulers = m_startEulers + new Vector3(Spread(amount.x), Spread(amount.y), Spread(amount.z));
            if (m_config.shakeUseLocal)
            {
                m_target.localEulerAngles = eulers;
            }
            else
            {
                m_target.eulerAngles = eulers;
            }
        }
        ++m_frames;
        return t >= 1f;
    }

    static float Spread(float amount)
    {
        return (float)(s_random.NextDouble() * 2.0 - 1.0) * amount;
    }

    static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
        case GoEaseType.ExpoOut:
            return (t >= 1f) ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        case GoEaseType.PunchIn:
            return (t >= 1f) ? 0f : Mathf.Sin(Mathf.PI * t);
        default:
            return t;
        }
    }
}
