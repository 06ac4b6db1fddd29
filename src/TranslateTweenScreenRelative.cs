using UnityEngine;

/// <summary>
/// Transition that slides its transform between a shown and a hidden position given relative to
/// the screen: x and y are fractions of the camera's view (0,0 bottom left, 1,1 top right).
/// </summary>
public class TranslateTweenScreenRelative : Transition
{
    [SerializeField] private Vector3 m_showScreenPos;
    [SerializeField] private Vector3 m_hideScreenPos;

    private Camera m_camera;
    private Vector3 m_from;
    private float m_elapsed;
    private bool m_moving = false;

    public Vector3 ShowScreenPos
    {
        get { return m_showScreenPos; }
        set { m_showScreenPos = value; }
    }

    public Vector3 HideScreenPos
    {
        get { return m_hideScreenPos; }
        set { m_hideScreenPos = value; }
    }

    protected override void Apply(bool instant)
    {
        if (instant)
        {
            transform.position = Target;
            m_moving = false;
            return;
        }

        m_from = transform.position;
        m_elapsed = 0f;
        m_moving = true;
    }

    /// <summary>
    /// The world position of the current state's screen position, at the transform's own depth.
    /// </summary>
    private Vector3 Target
    {
        get
        {
            // The UI camera is the one the widget hangs under.
            if (m_camera == null)
                m_camera = NGUITools.FindInParents<Camera>(gameObject);

            Vector3 screenPos = Visible ? m_showScreenPos : m_hideScreenPos;
            Vector3 world = m_camera.ViewportToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
            world.z = transform.position.z;
            return world;
        }
    }

    private void Update()
    {
        if (!m_moving)
            return;

        m_elapsed += RealTime.deltaTime;
        float t = m_duration > 0f ? Mathf.Clamp01(m_elapsed / m_duration) : 1f;
        transform.position = Vector3.Lerp(m_from, Target, t);

        if (t >= 1f)
            m_moving = false;
    }
}
