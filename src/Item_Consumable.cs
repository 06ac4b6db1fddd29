using UnityEngine;

/// <summary>
/// Buys count more of a consumable; it can be bought again and again, so it is never owned.
/// </summary>
public class Item_Consumable : Item
{
    public Consumable consumable;
    public int count = 1;

    public override bool Unlocked
    {
        get { return false; }
        set { }
    }

    public override void Activate()
    {
        base.Activate();
        consumable.CurrentCount += count;
    }
}
