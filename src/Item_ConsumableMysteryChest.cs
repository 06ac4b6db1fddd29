using UnityEngine;

/// <summary>
/// Buys mystery chests; its consumable is the MysteryContainer they are opened from.
/// </summary>
public class Item_ConsumableMysteryChest : Item_Consumable
{
}
