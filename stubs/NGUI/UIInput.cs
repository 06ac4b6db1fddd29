// Stand-in for NGUI's UIInput: a text field. Its label shows the typed value, or the default
// (prompt) text while the value is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    [SerializeField] string m_defaultText = "";
    [SerializeField] string m_value = "";

    public string defaultText
    {
        get { return m_defaultText; }
        set
        {
            m_defaultText = value;
            UpdateLabel();
        }
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(m_value) ? m_defaultText : m_value;
        }
    }
}
