using UnityEngine;

/// <summary>
/// Transition that slides its transform between a shown and a hidden local position instead of
/// hiding the object.
/// </summary>
public class TranslateTweenLocal : Transition
{
    [SerializeField] private Vector3 m_showLocalPos;
    [SerializeField] private Vector3 m_hideLocalPos;

    private Vector3 m_from;
    private float m_elapsed;
    private bool m_moving = false;

    public Vector3 ShowLocalPos
    {
        get { return m_showLocalPos; }
        set { m_showLocalPos = value; }
    }

    public Vector3 HideLocalPos
    {
        get { return m_hideLocalPos; }
        set { m_hideLocalPos = value; }
    }

    protected override void Apply(bool instant)
    {
        if (instant)
        {
            transform.localPosition = Target;
            m_moving = false;
            return;
        }

        m_from = transform.localPosition;
        m_elapsed = 0f;
        m_moving = true;
    }

    private Vector3 Target
    {
        get { return Visible ? m_showLocalPos : m_hideLocalPos; }
    }

    private void Update()
    {
        if (!m_moving)
            return;

        // Real time, so menus slide while the game is paused.
        m_elapsed += RealTime.deltaTime;
        float t = m_duration > 0f ? Mathf.Clamp01(m_elapsed / m_duration) : 1f;
        transform.localPosition = Vector3.Lerp(m_from, Target, t);

        if (t >= 1f)
            m_moving = false;
    }
}
