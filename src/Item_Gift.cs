using UnityEngine;

/// <summary>
/// A gift pack, bought once. Activating it activates each of its contents; the map gifts add
/// their own slopes and coins on top.
/// </summary>
public class Item_Gift : Item_NonConsumableProduct
{
    public Item[] contents;

    public override void Activate()
    {
        base.Activate();

        foreach (Item item in contents)
        {
            item.Activate();
        }
    }
}
