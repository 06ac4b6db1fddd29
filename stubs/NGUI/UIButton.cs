// Stand-in for NGUI's UIButton: on a click (the OnClick message UICamera sends) it runs its onClick
// delegates while it is enabled, and greys its widget out while it is not.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // The object whose widget is recoloured; the button's own when unset.
    public GameObject tweenTarget;
    public Color disabledColor = Color.grey;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    Color m_defaultColor;
    bool m_colorSaved;

    // Clickable while the component is enabled and its collider, if it has one, is too.
    public bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = collider;
            return col == null || col.enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
            UpdateColor(value, false);
        }
    }

    // Shows the widget in its own colour when enabled, in disabledColor when not. Without a
    // renderer there is nothing to fade, so the change is always immediate.
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        GameObject target = (tweenTarget != null) ? tweenTarget : gameObject;
        UIWidget widget = target.GetComponentInChildren<UIWidget>();
        if (widget == null)
        {
            return;
        }
        if (!m_colorSaved)
        {
            m_defaultColor = widget.color;
            m_colorSaved = true;
        }
        widget.color = shouldBeEnabled ? m_defaultColor : disabledColor;
    }

    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
