using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places world objects on the terrain of its layer as the view moves on: a random one of
/// randomSpawns every so often past the start, and queued ones (such as the best-distance sign)
/// when their distance from the start comes into reach. Spawns are removed once they fall behind
/// the view; ambient ones (animals crossing the view) once they have left it ahead. Disabling it
/// clears them all.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    [System.Flags]
    public enum SpawnFlags
    {
        None = 0,
        MatchSlopeSlide = 1,        // starts sliding down the slope at slideSpeed
        Ambient = 2
    }

    class Spawned
    {
        public GameObject instance;
        public SpawnFlags flags;
        public float rightClearance;
    }

    class Queued
    {
        public SpawnParams spawnParams;
        public SpawnFlags flags;
        public float distance;
    }

    public static SpawnManager ForegroundInstance;

    public bool foreground = true;
    public TerrainLayer terrainLayer = TerrainLayer.Game;
    public SpawnParams[] randomSpawns;
    public float firstRandomSpawnDistance = 60.0f;
    public float minRandomSpacing = 25.0f;
    public float maxRandomSpacing = 60.0f;
    public float slideSpeed = 8.0f;
    public float margin = 20.0f;            // how far outside the view spawning and removal happen

    private List<Spawned> m_spawned = new List<Spawned>();
    private List<Queued> m_queue = new List<Queued>();
    private float m_nextRandomDistance;

    void Awake()
    {
        if (foreground)
            ForegroundInstance = this;
    }

    void OnEnable()
    {
        m_nextRandomDistance = firstRandomSpawnDistance;
    }

    void OnDisable()
    {
        foreach (Spawned spawned in m_spawned)
        {
            if (spawned.instance)
                Pool.Despawn(spawned.instance);
        }
        m_spawned.Clear();
        m_queue.Clear();
    }

    /// <summary>
    /// Spawns spawnParams on the terrain at distance from the start once the view comes near it.
    /// </summary>
    public void QueueSpawn(SpawnParams spawnParams, SpawnFlags flags, float distance)
    {
        m_queue.Add(new Queued { spawnParams = spawnParams, flags = flags, distance = distance });
    }

    public void ManualSpawn(SpawnParams spawnParams, Vector3 position, Quaternion rotation, SpawnFlags flags)
    {
        GameObject instance = Pool.Spawn(spawnParams.gameObject, position, rotation);

        CircleCollider circle = instance.GetComponent<CircleCollider>();
        Terrain terrain = Terrain.GetTerrainForLayer(terrainLayer);
        if ((flags & SpawnFlags.MatchSlopeSlide) != 0 && circle && terrain)
        {
            float height = 0;
            Vector3 normal = Vector3.up;
            terrain.GetHeightAndNormal(position.x, ref height, ref normal, false);
            circle.velocity = new Vector3(normal.y, -normal.x, 0) * slideSpeed;
        }

        m_spawned.Add(new Spawned { instance = instance, flags = flags, rightClearance = spawnParams.rightClearance });
    }

    void Update()
    {
        Terrain terrain = Terrain.GetTerrainForLayer(terrainLayer);
        if (!terrain)
            return;

        Camera camera = Camera.main;
        float depth = Mathf.Abs(terrain.transform.position.z - camera.transform.position.z);
        float viewLeft = camera.ViewportToWorldPoint(new Vector3(0, 0, depth)).x;
        float viewRight = camera.ViewportToWorldPoint(new Vector3(1, 0, depth)).x;
        float startX = SkiGameManager.Instance.StartPos.x;

        while (randomSpawns.Length > 0 && startX + m_nextRandomDistance <= viewRight + margin)
        {
            SpawnParams spawnParams = randomSpawns[Random.Range(0, randomSpawns.Length)];
            SpawnOnTerrain(terrain, spawnParams, startX + m_nextRandomDistance, SpawnFlags.None);
            m_nextRandomDistance += spawnParams.rightClearance + Random.Range(minRandomSpacing, maxRandomSpacing);
        }

        for (int i = m_queue.Count - 1; i >= 0; i--)
        {
            Queued queued = m_queue[i];
            if (startX + queued.distance <= viewRight + margin)
            {
                m_queue.RemoveAt(i);
                SpawnOnTerrain(terrain, queued.spawnParams, startX + queued.distance, queued.flags);
            }
        }

        for (int i = m_spawned.Count - 1; i >= 0; i--)
        {
            Spawned spawned = m_spawned[i];
            if (!spawned.instance)
            {
                m_spawned.RemoveAt(i);
                continue;
            }

            float x = spawned.instance.transform.position.x;
            bool behind = x + spawned.rightClearance < viewLeft - margin;
            bool ambientAhead = (spawned.flags & SpawnFlags.Ambient) != 0 && x > viewRight + margin;
            if (behind || ambientAhead)
            {
                Pool.Despawn(spawned.instance);
                m_spawned.RemoveAt(i);
            }
        }
    }

    void SpawnOnTerrain(Terrain terrain, SpawnParams spawnParams, float x, SpawnFlags flags)
    {
        Vector3 position = new Vector3(x, 0, terrain.transform.position.z);
        Vector3 normal = Vector3.up;
        terrain.GetHeightAndNormal(x, ref position.y, ref normal, false);
        position.y += spawnParams.terrainHeightOffset;

        Quaternion rotation = spawnParams.matchSlopeRotation ? Quaternion.LookRotation(Vector3.forward, normal) : Quaternion.identity;
        ManualSpawn(spawnParams, position, rotation, flags);
    }
}
