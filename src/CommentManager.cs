using UnityEngine;

/// <summary>
/// Counts the runs of this session for the commentator.
/// </summary>
public class CommentManager : MonoBehaviour
{
    public static CommentManager Instance;

    private int m_runs;

    void Awake()
    {
        Instance = this;
    }

    public void IncrementRuns()
    {
        m_runs++;
    }
}
