// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas, optionally filled
// only in part (fillAmount, 0 to 1, as a cooldown dial).
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string m_spriteName = "";
    [SerializeField] float m_fillAmount = 1f;

    public string spriteName
    {
        get { return m_spriteName; }
        set
        {
            m_spriteName = value;
            SetMChange(true);
        }
    }

    public float fillAmount
    {
        get { return m_fillAmount; }
        set
        {
            m_fillAmount = Mathf.Clamp01(value);
            SetMChange(true);
        }
    }
}
