using UnityEngine;

/// <summary>
/// A mystery chest: opening one (Use) draws a prize by weight, raises OnOpen and then gives the
/// prize. A container won as a prize is opened in turn, so it needs no count of its own.
/// </summary>
public class MysteryContainer : Consumable
{
    public MysteryItem.Rarity rarity;
    public MysteryItem[] items;

    public System.Action<MysteryContainer, MysteryItem> OnOpen;

    public override Consumable Use()
    {
        if (CurrentCount > 0)
            CurrentCount--;

        MysteryItem prize = DrawPrize();

        // OnOpen comes before the prize is given: listeners show the balance before it, and
        // subscribe to a container prize before it opens.
        if (OnOpen != null)
            OnOpen(this, prize);

        prize.item.Activate();
        GameState.Save();
        return null;
    }

    private MysteryItem DrawPrize()
    {
        int totalWeight = 0;
        foreach (MysteryItem item in items)
        {
            totalWeight += item.weight;
        }

        int draw = Random.Range(0, totalWeight);
        foreach (MysteryItem item in items)
        {
            if (draw < item.weight)
                return item;
            draw -= item.weight;
        }
        return items[items.Length - 1];
    }
}
