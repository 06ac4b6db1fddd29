using UnityEngine;

/// <summary>
/// The store of a platform without billing: nothing is sold for real money, and a purchase
/// answers failed at once.
/// </summary>
public class StoreManager_None : StoreManager
{
    public override bool IsBillingSupported
    {
        get { return false; }
    }

    public override bool IsRestoreTransactionsSupported
    {
        get { return false; }
    }

    public override void LoadProductList(string[] productIds)
    {
    }

    public override string GetProductFormattedCost(Item_Product product)
    {
        return string.Empty;
    }

    public override bool CanPurchaseProduct(Item_Product product)
    {
        return false;
    }

    public override string GetSlopeFormattedCost(Slope slope)
    {
        return string.Empty;
    }

    public override bool CanPurchaseSlope(Slope slope)
    {
        return false;
    }

    public override string GetItemFormattedCost(Item item)
    {
        return string.Empty;
    }

    public override string GetItemFormattedDiscount(Item item)
    {
        return string.Empty;
    }

    public override bool CanPurchaseItem(Item item)
    {
        return false;
    }

    public override void PurchaseProduct(string productId)
    {
        HandlePurchaseItemFailed(productId);
    }
}
