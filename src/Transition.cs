using UnityEngine;

/// <summary>
/// Shows or hides a part of a screen. It is shown while both its auto state (set by the screen's own
/// logic) and its menu state (set by Menu.Transition as menus open and close) are shown. This base
/// shows and hides its GameObject; subclasses move their transform instead.
/// </summary>
public class Transition : MonoBehaviour
{
    [SerializeField] private bool m_autoShow = true;

    // Menu-driven transitions start hidden until their menu opens; one that no menu drives must be
    // set shown in the scene.
    [SerializeField] private bool m_menuShow = false;

    // Length of the show or hide animation in seconds. Menu.Transition blocks the menu stack this long.
    [SerializeField] protected float m_duration = 0.25f;

    public bool AutoShow { get { return m_autoShow; } }
    public bool MenuShow { get { return m_menuShow; } }
    public bool Visible { get { return m_autoShow && m_menuShow; } }

    protected virtual void Start()
    {
        Apply(true);
    }

    public void SetAutoShow()
    {
        SetState(true, m_menuShow);
    }

    public void SetAutoHide()
    {
        SetState(false, m_menuShow);
    }

    /// <summary>
    /// Returns how long the animation takes: the duration when the visibility changes, else 0.
    /// </summary>
    public float SetMenuShow()
    {
        return SetState(m_autoShow, true);
    }

    public float SetMenuHide()
    {
        return SetState(m_autoShow, false);
    }

    private float SetState(bool autoShow, bool menuShow)
    {
        bool wasVisible = Visible;
        m_autoShow = autoShow;
        m_menuShow = menuShow;
        Apply(false);
        return wasVisible != Visible ? m_duration : 0f;
    }

    /// <summary>
    /// Brings the object to the current state; instant skips any animation.
    /// </summary>
    protected virtual void Apply(bool instant)
    {
        if (gameObject.activeSelf != Visible)
        {
            gameObject.SetActive(Visible);
        }
    }
}
