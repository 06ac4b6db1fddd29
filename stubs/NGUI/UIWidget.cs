// Stand-in for NGUI's UIWidget: the base of every drawn UI element (label, sprite, texture). It keeps
// the widget's colour; nothing is drawn here, so "changed" only marks that a draw call
// would have to rebuild the widget.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color m_color = Color.white;

    bool m_changed = true;

    public Color color
    {
        get { return m_color; }
        set
        {
            m_color = value;
            m_changed = true;
        }
    }

    // The game's own NGUI build lets code flag a widget for rebuilding (qiandaodragpanel does after
    // scaling its slots).
    public void SetMChange(bool changed)
    {
        m_changed = changed;
    }

    // Snaps the widget to whole pixels, as NGUI does for a widget without a source image size.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
        m_changed = true;
    }
}
