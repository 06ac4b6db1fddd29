using UnityEngine;

/// <summary>
/// One rarity's row of the mystery box prize list; MysteryPrizeList shows as many rows as the box
/// has rarities. Its contents are laid out in the scene.
/// </summary>
public class MysteryPrizeGroup : MonoBehaviour
{
}
