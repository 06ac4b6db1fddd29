using UnityEngine;

/// <summary>
/// Puts a distance marker on the slope every interval units from the start, and keeps the best
/// distance reached (GameState "best_distance"), where the best-distance sign stands in later runs.
/// </summary>
public class DistanceSpawner : MonoBehaviour
{
    public static DistanceSpawner Instance;

    public SpawnParams marker;
    public float interval = 500.0f;
    public float lookAhead = 100.0f;        // how far ahead of the player markers are queued

    private float m_nextDistance;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        m_nextDistance = interval;
    }

    void Update()
    {
        float distance = SkiGameManager.Instance.CurrentDistance;
        if (distance > GameState.GetFloat("best_distance"))
            GameState.SetFloat("best_distance", distance);

        if (!marker)
            return;

        while (m_nextDistance <= SkiGameManager.Instance.CurrentDistance + lookAhead)
        {
            SpawnManager.ForegroundInstance.QueueSpawn(marker, SpawnManager.SpawnFlags.None, m_nextDistance);
            m_nextDistance += interval;
        }
    }
}
