using UnityEngine;

/// <summary>
/// Shown in the shop instead of an item's description while the player lacks the character tokens
/// it costs: the token and how many are held of how many needed. The explaining text is a localised
/// label of its own.
/// </summary>
public class CharacterTokenHelp : MonoBehaviour
{
    [SerializeField] private UISprite m_tokenSprite;
    [SerializeField] private UILabel m_tokenCounter;

    public Item Item
    {
        set
        {
            Item.CostInfo costInfo = value.CurrentCostInfo;
            m_tokenSprite.spriteName = ShopItem.CurrencyToSpriteName(costInfo.currency);
            m_tokenCounter.text = GameState.GetCurrencyCount(costInfo.currency).ToString("N0") + "/" + costInfo.cost.ToString("N0");
        }
    }
}
