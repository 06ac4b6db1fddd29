using UnityEngine;

/// <summary>
/// Holds the item catalogue (itemSets, by name) and the consumables, restores the saved
/// selections, and starts purchases. A purchase is answered through OnBuyItemResponse; the
/// listener (ShopItemDetail) gives the item on success.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;

    public static System.Action<Item, bool, string> OnBuyItemResponse;
    public static System.Action<Item> OnItemSelected;

    public ItemSet[] itemSets;
    public Consumable[] consumables;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SkiGameManager.Instance.OnPlayerSpawn += AddUpgrades;
    }

    /// <summary>
    /// Runs each item's Init, then selects each set's saved item (or its default).
    /// </summary>
    public void Load()
    {
        foreach (ItemSet itemSet in itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                item.Init();
            }
            itemSet.SelectItem(GameState.GetInt(itemSet.SaveKey, itemSet.defaultIndex), false);
        }
    }

    public ItemSet GetItemSet(string setName)
    {
        foreach (ItemSet itemSet in itemSets)
        {
            if (itemSet.name == setName)
                return itemSet;
        }
        return null;
    }

    public ItemSet GetItemSetForItem(Item item)
    {
        foreach (ItemSet itemSet in itemSets)
        {
            if (System.Array.IndexOf(itemSet.items, item) >= 0)
                return itemSet;
        }
        return null;
    }

    /// <summary>
    /// Real-money items go to the store; any other item is paid with its currency at once.
    /// </summary>
    public void BuyItem(Item item)
    {
        if (item.currency == Currency.RealMoney)
        {
            PurchaseDialogManager.Instance.OnPurchaseStarted(item);
            StoreManager.Instance.PurchaseProduct(item.ProductId);
            return;
        }

        Item.CostInfo costInfo = item.CurrentCostInfo;
        if (costInfo.cost <= GameState.GetCurrencyCount(costInfo.currency))
        {
            GameState.IncrementCurrencyCount(costInfo.currency, -costInfo.cost);
            SendBuyItemResponse(item, true, null);
        }
        else
        {
            SendBuyItemResponse(item, false, "Not enough " + costInfo.currency);
        }
    }

    public static void SendBuyItemResponse(Item item, bool success, string error)
    {
        if (OnBuyItemResponse != null)
            OnBuyItemResponse(item, success, error);
    }

    public static void SendItemSelected(Item item)
    {
        if (OnItemSelected != null)
            OnItemSelected(item);
    }

    /// <summary>
    /// The item sold as this store product, or null.
    /// </summary>
    public Item GetItemForProduct(string productId)
    {
        if (string.IsNullOrEmpty(productId))
            return null;

        foreach (ItemSet itemSet in itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                if (item.ProductId == productId)
                    return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Items paid for: unlocked ones that have a price.
    /// </summary>
    public int CountPurchasedItems()
    {
        int count = 0;
        foreach (ItemSet itemSet in itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                if (item.cost > 0 && item.Unlocked)
                    count++;
            }
        }
        return count;
    }

    public int GetConsumableCount<T>() where T : Consumable
    {
        int count = 0;
        foreach (Consumable consumable in consumables)
        {
            if (consumable is T)
                count += consumable.CurrentCount;
        }
        return count;
    }

    /// <summary>
    /// A run starts with the selected items: they are no longer new.
    /// </summary>
    public void MarkCurrentItemsUsed()
    {
        foreach (ItemSet itemSet in itemSets)
        {
            if (itemSet.CurrentItem)
                itemSet.CurrentItem.IsNew = false;
        }
    }

    public void RefreshCurrentCosts()
    {
        foreach (ItemSet itemSet in itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                item.RefreshCurrentCost();
            }
        }
    }

    /// <summary>
    /// Ends the consumables' running effects when a run restarts.
    /// </summary>
    public void ResetConsumables()
    {
        foreach (Consumable consumable in consumables)
        {
            consumable.EndEffect();
        }
    }

    // Each upgrade bought applies to the new player if it fits that skier.
    private void AddUpgrades(Player player)
    {
        foreach (ItemSet itemSet in itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                Item_Upgrade upgrade = item as Item_Upgrade;
                if (upgrade && upgrade.HasPurchasedUpgrade)
                    upgrade.TryAddUpgrade(player);
            }
        }
    }
}
