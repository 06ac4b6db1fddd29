using UnityEngine;

/// <summary>
/// A player on skis. The skis in use (Item_Skis) scale its drag and how well it holds the ground;
/// it can mount the animals whose category it allows.
/// </summary>
public class PlayerSkier : Player
{
    public static float skierLateralDragRatio = 1f;
    public static float skierGroundSuctionRatio = 1f;

    public string[] allowedMountCategories;

    protected override float LateralDrag { get { return lateralDrag * skierLateralDragRatio; } }
    protected override float GroundSuction { get { return groundSuction * skierGroundSuctionRatio; } }

    public bool CanMount(string category)
    {
        return System.Array.IndexOf(allowedMountCategories, category) >= 0;
    }

    /// <summary>
    /// Replaces this skier with the trigger's mounted player; the animal goes into it.
    /// </summary>
    public void Mount(PlayerInteractionTrigger trigger)
    {
        Player mounted = PlayerManager.SpawnReplacement(this, trigger.mountedPlayerPrefab, transform.position, transform.rotation);
        Pool.Despawn(trigger.gameObject);
        Pool.Despawn(gameObject);

        if (OnPlayerMount != null)
            OnPlayerMount(this, mounted);
    }
}
