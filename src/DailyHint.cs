using UnityEngine;

/// <summary>
/// A hint marker on a main menu button. MainMenu shows one a day, at a position whose menu has
/// something the player can buy now.
/// </summary>
public class DailyHint : MonoBehaviour
{
    /// <summary>
    /// The hinted positions run from 0, as MainMenu picks them by index; None is no hint.
    /// </summary>
    public enum DailyHintPosition
    {
        DailyHint_None = -1,
        DailyHint_Shop,
        DailyHint_Starter,
        DailyHint_Slope
    }

    public DailyHintPosition position;

    // The item sets the hinted menu sells.
    [SerializeField] private string[] m_itemSets;

    /// <summary>
    /// True while some locked item of its sets costs no more coins, gems or tokens than the player
    /// holds.
    /// </summary>
    public bool CanHint()
    {
        foreach (string setName in m_itemSets)
        {
            foreach (Item item in ItemManager.Instance.GetItemSet(setName).items)
            {
                Item.CostInfo costInfo = item.CurrentCostInfo;
                if (!item.Unlocked
                    && costInfo.currency != Currency.RealMoney
                    && costInfo.cost <= GameState.GetCurrencyCount(costInfo.currency))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
