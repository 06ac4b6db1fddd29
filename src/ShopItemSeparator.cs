using UnityEngine;

/// <summary>
/// A named entry of a shop list; ShopItem builds on it.
/// </summary>
public class ShopItemSeparator : MonoBehaviour
{
    [SerializeField] private UILabel m_name;

    public void SetName(string text)
    {
        m_name.text = text;
    }
}
