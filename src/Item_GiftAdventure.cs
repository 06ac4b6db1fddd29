using UnityEngine;

/// <summary>
/// The adventure gift pack; it also counts as owned once its coin doubler and costume are both
/// bought separately.
/// </summary>
public class Item_GiftAdventure : Item_Gift
{
}
