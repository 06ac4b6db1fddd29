using UnityEngine;

/// <summary>
/// A pack of currency: activating it adds amount of packCurrency. Its own price is currency and
/// cost (the price in yuan on Android is androidcost).
/// </summary>
public class Item_CurrencyPack : Item_ConsumableProduct
{
    public int amount;
    public Currency packCurrency;
    public int androidcost;

    public int Amount
    {
        get { return amount; }
    }

    public Currency CurrencyPackCurrency
    {
        get { return packCurrency; }
    }

    public int GetPlatformCost()
    {
        return androidcost;
    }

    public override void Activate()
    {
        base.Activate();
        GameState.IncrementCurrencyCount(packCurrency, amount);
    }
}
