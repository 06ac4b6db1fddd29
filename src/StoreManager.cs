using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The platform's real-money store (created by PlatformManager). ItemManager.BuyItem hands it a
/// real-money item's product id; a subclass starts the purchase and reports back through
/// HandlePurchaseItemSucceeded/Failed, which answer through ItemManager.OnBuyItemResponse.
/// </summary>
public abstract class StoreManager : MonoBehaviour
{
    public static StoreManager Instance;

    public System.Action OnRestoreTransactionsSucceeded;
    public System.Action<string> OnRestoreTransactionsFailed;

    public abstract bool IsBillingSupported { get; }
    public abstract bool IsRestoreTransactionsSupported { get; }

    public abstract void LoadProductList(string[] productIds);

    public abstract string GetProductFormattedCost(Item_Product product);
    public abstract bool CanPurchaseProduct(Item_Product product);
    public abstract string GetSlopeFormattedCost(Slope slope);
    public abstract bool CanPurchaseSlope(Slope slope);
    public abstract string GetItemFormattedCost(Item item);
    public abstract string GetItemFormattedDiscount(Item item);
    public abstract bool CanPurchaseItem(Item item);

    /// <summary>
    /// Starts buying the product; the answer comes back through HandlePurchaseItemSucceeded/Failed.
    /// </summary>
    public abstract void PurchaseProduct(string productId);

    protected virtual void Awake()
    {
        Instance = this;
        StartCoroutine(LoadProducts());
    }

    // The product list is loaded once every manager is awake (a subclass may have its own Start).
    private IEnumerator LoadProducts()
    {
        yield return null;

        List<string> productIds = new List<string>();
        foreach (ItemSet itemSet in ItemManager.Instance.itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                if (!string.IsNullOrEmpty(item.ProductId) && !productIds.Contains(item.ProductId))
                    productIds.Add(item.ProductId);
            }
        }
        LoadProductList(productIds.ToArray());
    }

    /// <summary>
    /// Restores earlier purchases where the store supports it; this one does not, so it answers
    /// failed on the next frame (after the caller has shown its restore dialog).
    /// </summary>
    public virtual void RestoreTransactions()
    {
        StartCoroutine(FailRestoreTransactions());
    }

    private IEnumerator FailRestoreTransactions()
    {
        yield return null;

        if (OnRestoreTransactionsFailed != null)
            OnRestoreTransactionsFailed("Restoring purchases is not supported");
    }

    protected void HandlePurchaseItemSucceeded(string productId)
    {
        Item item = ItemManager.Instance.GetItemForProduct(productId);
        if (item == null)
        {
            Debug.LogWarning("Purchase succeeded for unknown product " + productId);
            return;
        }
        ItemManager.SendBuyItemResponse(item, true, null);
    }

    protected void HandlePurchaseItemFailed(string productId)
    {
        ItemManager.SendBuyItemResponse(ItemManager.Instance.GetItemForProduct(productId), false, "Purchase of " + productId + " failed");
    }
}
