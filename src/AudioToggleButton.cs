using UnityEngine;

/// <summary>
/// A button that switches a sound setting on and off and shows which it is.
/// </summary>
public abstract class AudioToggleButton : MonoBehaviour
{
    [SerializeField] private UISprite m_sprite;
    [SerializeField] private string m_onSprite;
    [SerializeField] private string m_offSprite;

    private bool m_started = false;

    protected abstract bool Source { get; set; }

    protected virtual void Start()
    {
        m_started = true;
        Refresh();
    }

    // Before Start the sound settings may not exist yet.
    protected virtual void OnEnable()
    {
        if (m_started)
            Refresh();
    }

    protected virtual void OnClick()
    {
        Source = !Source;
        Refresh();
    }

    private void Refresh()
    {
        m_sprite.spriteName = Source ? m_onSprite : m_offSprite;
    }
}
