using UnityEngine;

/// <summary>
/// Rolls down its layer's terrain from behind, speeding up over time, so a slowed player is caught
/// and in the end any player is. The one on the game layer is Avalanche.Instance: it calls
/// SkiGameManager.OnPlayerHitByAvalanche once for each player it reaches, then drops back to its
/// starting speed. Background avalanches are scenery and go when the game one goes. Disabled, it
/// stands still.
/// </summary>
public class Avalanche : MonoBehaviour
{
    public static Avalanche Instance;

    public TerrainLayer terrainLayer = TerrainLayer.Game;
    public float startSpeed = 12.0f;
    public float acceleration = 0.2f;       // speed gained per second
    public float maxSpeed = 35.0f;
    public float reach = 1.0f;              // how far ahead of its position it catches

    private float m_speed;
    private Avalanche m_gameAvalanche;      // the game-layer avalanche of this run
    private Player m_caughtPlayer;

    void Awake()
    {
        if (terrainLayer == TerrainLayer.Game)
            Instance = this;
        m_gameAvalanche = Instance;
        m_speed = startSpeed;
    }

    void Update()
    {
        if (!m_gameAvalanche)
        {
            Destroy(gameObject);
            return;
        }

        m_speed = Mathf.Min(maxSpeed, m_speed + acceleration * Time.deltaTime);
        Vector3 position = transform.position;
        position.x += m_speed * Time.deltaTime;
        Terrain terrain = Terrain.GetTerrainForLayer(terrainLayer);
        if (terrain)
            terrain.GetHeight(position.x, ref position.y);
        transform.position = position;

        Player player = Player.Instance;
        if (Instance == this && player && player != m_caughtPlayer && position.x + reach >= player.transform.position.x)
        {
            m_caughtPlayer = player;
            m_speed = startSpeed;
            SkiGameManager.Instance.OnPlayerHitByAvalanche(player);
        }
    }
}
