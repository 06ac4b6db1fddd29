/*
 * Levelled upgrade whose level is the int stored in GameState under the item's name. The price
 * comes from upgradeParams for the current level, or from the plain cost when there are no params,
 * and it is refreshed on Init. The item counts as unlocked once the level reaches the number of
 * levels in upgradeParams. TryAddUpgrade hands the upgrade to a player only when that player's
 * upgradeId matches the one on the params' skier prefab.
 */
using UnityEngine;

public class Item_Upgrade : Item
{
    public Upgrade upgradeParams;

    public override void Init()
    {
        base.Init();

        RefreshCurrentCost();
    }

    public override void RefreshCurrentCost()
    {
        base.RefreshCurrentCost();

        if (!upgradeParams)
        {
            m_currentCost = cost;
        }
        else
        {
            m_currentCost = upgradeParams.GetCost(GetLevel());
        }
    }

    public int GetLevel()
    {
        return (GameState.GetInt(name));
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public bool TryAddUpgrade(Player player)
    {
        if (player && upgradeParams && upgradeParams.playerSkierPrefab && player.upgradeId == upgradeParams.playerSkierPrefab.upgradeId)
        {
            player.AddUpgrade(this);
            return (true);
        }

        return(false);
    }

    public bool HasPurchasedUpgrade
    {
        get
        {
            // This is true once the key has been written, even at a level below the maximum;
            // setting Unlocked to false deletes the key.
            return GameState.HasKey(name);
        }
    }

    public override bool Unlocked
    {
        get
        {
            if (upgradeParams == null || upgradeParams.levels == null)
                return (false);
            
            return (GetLevel() >= upgradeParams.levels.Length);
        }
        
        set
        {
            // Each true write raises the level by one, capped at the level count, e.g. 2 of 3
            // becomes 3 and 3 stays 3. Without upgrade params there is no cap.
            if (value)
                GameState.SetInt(name, upgradeParams == null || upgradeParams.levels == null ? GetLevel() + 1 : Mathf.Min(GetLevel() + 1, upgradeParams.levels.Length));
            else
                GameState.DeleteKey(name);
        }
    }
}
