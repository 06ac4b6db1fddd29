/*
 * Falls back to the normal hazard hit when player.Snowball returns false.
 */
using UnityEngine;

public class SnowballTrigger : Hazard_Rect
{
    protected override void HitPlayer(Player player)
    {
        if (!player.Snowball(this))
        {
            base.HitPlayer(player);
        }
    }
}
