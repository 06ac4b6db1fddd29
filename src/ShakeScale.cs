using UnityEngine;

/// <summary>
/// Pulses its transform's scale while enabled, to draw the eye to a button.
/// </summary>
public class ShakeScale : MonoBehaviour
{
    // Largest change, as a fraction of the normal scale.
    [SerializeField] private float m_amount = 0.1f;
    // Pulses per second.
    [SerializeField] private float m_frequency = 2f;

    private bool m_enabled = false;
    private Vector3 m_baseScale;
    private float m_time;

    public void SetEnable(bool enable)
    {
        if (enable == m_enabled)
            return;

        m_enabled = enable;
        if (enable)
        {
            m_baseScale = transform.localScale;
            m_time = 0f;
        }
        else
        {
            transform.localScale = m_baseScale;
        }
    }

    void Update()
    {
        if (!m_enabled)
            return;

        m_time += Time.deltaTime;
        transform.localScale = m_baseScale * (1f + m_amount * Mathf.Sin(m_time * m_frequency * 2f * Mathf.PI));
    }
}
