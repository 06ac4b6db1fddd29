using UnityEngine;

/// <summary>
/// An obstacle: the player entering its rectangle (centred on it) is hit once.
/// </summary>
public class Hazard_Rect : MonoBehaviour
{
    public float width = 1;
    public float height = 1;
    public float speedFactor = 0.5f;        // share of its speed the player keeps

    private Player m_hitPlayer;

    protected void Update()
    {
        Player player = Player.Instance;
        if (!player || player == m_hitPlayer)
            return;

        Vector3 delta = transform.position - player.transform.position;
        if (Mathf.Abs(delta.x) <= width * 0.5f && Mathf.Abs(delta.y) <= height * 0.5f)
        {
            m_hitPlayer = player;
            HitPlayer(player);
        }
    }

    protected virtual void HitPlayer(Player player)
    {
        player.Slow(speedFactor);
    }
}
