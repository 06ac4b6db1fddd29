using UnityEngine;

/// <summary>
/// A rideable animal: a skier allowed to mount its category that comes within radius climbs on.
/// </summary>
public class PlayerInteractionTrigger : MonoBehaviour
{
    public string category;
    public PlayerSkierMounted mountedPlayerPrefab;
    public float radius = 1.5f;

    void Update()
    {
        PlayerSkier skier = Player.Instance as PlayerSkier;
        if (skier && mountedPlayerPrefab && skier.CanMount(category) &&
            (transform.position - skier.transform.position).sqrMagnitude < radius * radius)
        {
            skier.Mount(this);
        }
    }
}
