/*
 * Grants a two-slope bundle when activated. Unless it is already unlocked, it runs the base
 * activation, marks the slopes named Slope_FireKingdom and Slope_Dungeon in the "slope" item set
 * as unlocked, adds 6000 coins and saves the game state.
 */
using UnityEngine;

public class Item_MapGift2 : Item_Gift
{
    // Private 
    private Dialogue m_purchaseBlocker;

    // Public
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
        // Returning before base.Activate means a repeated activation adds no further slopes or
        // coins.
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
            if (_item.name == "Slope_FireKingdom" || _item.name == "Slope_Dungeon")
            {
                (_item as Slope).Unlocked = true;
            }
        }

        // Save runs last so the added coins are written out with the rest of the state.
        GameState.IncrementCurrencyCount(Currency.Coin, 6000);
        GameState.Save();
    }
}
