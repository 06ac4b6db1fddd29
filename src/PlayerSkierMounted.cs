using UnityEngine;

/// <summary>
/// A skier riding something (an animal, a jetpack). After detachDelay seconds (0: never) the ride
/// ends and the plain skier dismountedPlayerPrefab carries on from here.
/// </summary>
public class PlayerSkierMounted : PlayerSkier
{
    public GameObject mounteePrefab;        // what is ridden, as it appears on its own
    public float detachDelay = 0.0f;
    public Player dismountedPlayerPrefab;

    private float m_mountedTime;

    protected override void Update()
    {
        base.Update();

        if (detachDelay > 0 && dismountedPlayerPrefab)
        {
            m_mountedTime += Time.deltaTime;
            if (m_mountedTime >= detachDelay)
                Dismount();
        }
    }

    void Dismount()
    {
        Player player = PlayerManager.SpawnReplacement(this, dismountedPlayerPrefab, transform.position, transform.rotation);
        Pool.Despawn(gameObject);

        if (OnPlayerDismount != null)
            OnPlayerDismount(this, player);
    }
}
