using UnityEngine;

/// <summary>
/// One prize of a MysteryContainer: weight is its share of the draws.
/// </summary>
[System.Serializable]
public class MysteryItem
{
    public enum Rarity
    {
        Common,
        Rare,
        Jackpot
    }

    public Item item;
    public Rarity rarity;
    public int weight = 1;
}
