// Stand-in for NGUI's UILabel: a widget showing a line of text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string m_text = "";

    public string text
    {
        get { return m_text; }
        set
        {
            m_text = value;
            SetMChange(true);
        }
    }
}
