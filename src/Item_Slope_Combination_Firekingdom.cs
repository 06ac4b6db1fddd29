using UnityEngine;

/// <summary>
/// Gift that unlocks the slope named Slope_FireKingdom, tops up consumables, grants 6000 coins and
/// then saves the game state. Activation is skipped entirely when the gift is already unlocked. For
/// each ConsumableInfo entry marked for the android platform, the entry's count is added to its
/// consumable's CurrentCount, and entries for other platforms are skipped.
/// </summary>
public class Item_Slope_Combination_Firekingdom : Item_Gift
{
    [System.Serializable]
    public class ConsumableInfo
    {
        public Item_Consumable consumable;
        public ProductPlatform m_productSystem;
    }

    public ConsumableInfo[] consumableInfo;

    /// --------------------------------------------------------------------------------
    /// Implementation for IUnlockable
    /// --------------------------------------------------------------------------------
    public override void Activate()
    {
        if (Unlocked)
            return;

        base.Activate();

        ItemSet _slopeItemSet = ItemManager.Instance.GetItemSet("slope");
        foreach (Item _item in _slopeItemSet.items)
        {
            // Skip if invalid
            if (!(_item is Slope))
                continue;

            // Unlock the slope based on name
            if (_item.name == "Slope_FireKingdom")
                (_item as Slope).Unlocked = true;
        }

        if (consumableInfo.Length > 0)
        {
            for (int _i = 0; _i < consumableInfo.Length; ++_i)
            {
                // For example, an android entry with a count of 3, on a consumable holding 2,
                // leaves it at 5.
                if (consumableInfo[_i].m_productSystem == ProductPlatform.android)
                    consumableInfo[_i].consumable.consumable.CurrentCount += consumableInfo[_i].consumable.count;
            }
        }

        GameState.IncrementCurrencyCount(Currency.Coin, 6000);
        GameState.Save();
    }
}
