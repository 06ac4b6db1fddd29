using UnityEngine;

/// <summary>
/// The levels of an Item_Upgrade and the skier it fits (matched by Player.upgradeId).
/// </summary>
public class Upgrade : MonoBehaviour
{
    public Player playerSkierPrefab;
    public int[] levels;            // the cost of each level, in the item's currency

    /// <summary>
    /// The cost of the next level after level; once all are bought, the last level's cost.
    /// </summary>
    public int GetCost(int level)
    {
        return levels[Mathf.Clamp(level, 0, levels.Length - 1)];
    }
}
