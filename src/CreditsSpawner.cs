using UnityEngine;

/// <summary>
/// While EnableSpawning is set, puts the credits on the slope ahead of the player, one every
/// spacing units, in order, until all have been shown.
/// </summary>
public class CreditsSpawner : MonoBehaviour
{
    public static CreditsSpawner Instance;

    public SpawnParams[] credits;
    public float spacing = 50.0f;
    public float lookAhead = 100.0f;

    private bool m_enableSpawning;
    private int m_nextCredit;
    private float m_nextDistance;

    public bool EnableSpawning
    {
        get { return m_enableSpawning; }
        set
        {
            if (value && !m_enableSpawning)
            {
                m_nextCredit = 0;
                m_nextDistance = SkiGameManager.Instance.CurrentDistance + lookAhead;
            }
            m_enableSpawning = value;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (!m_enableSpawning)
            return;

        while (m_nextCredit < credits.Length && m_nextDistance <= SkiGameManager.Instance.CurrentDistance + lookAhead)
        {
            SpawnManager.ForegroundInstance.QueueSpawn(credits[m_nextCredit], SpawnManager.SpawnFlags.None, m_nextDistance);
            m_nextCredit++;
            m_nextDistance += spacing;
        }
    }
}
