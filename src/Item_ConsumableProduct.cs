using UnityEngine;

/// <summary>
/// A real-money product that can be bought again and again, so it is never owned.
/// </summary>
public class Item_ConsumableProduct : Item_Product
{
    public override bool Unlocked
    {
        get { return false; }
        set { }
    }

    public override bool Purchasable
    {
        get { return true; }
    }
}
