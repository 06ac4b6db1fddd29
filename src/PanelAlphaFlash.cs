using UnityEngine;

/// <summary>
/// A full-screen panel that flashes in a colour and fades out, e.g. when the slope changes.
/// </summary>
public class PanelAlphaFlash : MonoBehaviour
{
    [SerializeField] private UIWidget m_widget;
    [SerializeField] private float m_duration = 0.5f;

    private Color m_color;
    private float m_time;
    private bool m_flashing = false;

    public void Show(Color color)
    {
        gameObject.SetActive(true);

        m_color = color;
        m_time = 0f;
        m_flashing = true;
        m_widget.color = color;
    }

    void Update()
    {
        if (m_flashing)
        {
            // Real time, so the flash fades while the game is paused.
            m_time += RealTime.deltaTime;
            float t = m_duration > 0f ? Mathf.Clamp01(m_time / m_duration) : 1f;

            Color color = m_color;
            color.a = m_color.a * (1f - t);
            m_widget.color = color;

            if (t >= 1f)
                m_flashing = false;
        }

        if (!m_flashing)
            gameObject.SetActive(false);
    }
}
