// Stand-in for NGUI's TweenScale: while enabled, scales its transform from `from` to `to` over
// `duration` seconds (or back again when played in reverse), then disables itself. Like NGUI's
// tweens it ignores Time.timeScale unless told otherwise.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float duration = 1f;
    public bool ignoreTimeScale = true;

    float m_factor;
    float m_direction = 1f;

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        m_factor += (duration > 0f) ? m_direction * delta / duration : m_direction;
        m_factor = Mathf.Clamp01(m_factor);
        Sample();
        if ((m_direction > 0f && m_factor >= 1f) || (m_direction < 0f && m_factor <= 0f))
        {
            enabled = false;
        }
    }

    void Sample()
    {
        transform.localScale = Vector3.Lerp(from, to, m_factor);
    }

    // Plays from where the tween stands, toward `to` when forward, toward `from` when not.
    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    // Puts the tween back at the start of its current direction.
    public void Reset()
    {
        m_factor = (m_direction < 0f) ? 1f : 0f;
        Sample();
    }
}
