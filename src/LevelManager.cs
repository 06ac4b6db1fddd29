using UnityEngine;

/// <summary>
/// The player's level (rank), from 1. Completed missions raise it, one level for every
/// achievementsPerLevel of them; it never goes down and is kept in GameState.
/// </summary>
public class LevelManager : MonoBehaviour
{
    [System.Serializable]
    public class LevelDescriptor
    {
        public string name;     // locale key of the level's title
    }

    private static readonly string levelKey = "CurrentLevel";

    public static LevelManager Instance { get; private set; }

    /// <summary>
    /// One per level: levelDescriptors[0] describes level 1.
    /// </summary>
    public LevelDescriptor[] levelDescriptors;
    public int achievementsPerLevel = 3;

    private int m_currentLevel = 1;

    public int CurrentLevel { get { return m_currentLevel; } }

    /// <summary>
    /// Whether the level display is wanted; a run hides it.
    /// </summary>
    public bool ShowGUI { get; set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reads the saved level and raises it to what the completed missions have earned, capped at
    /// the last described level.
    /// </summary>
    public void Load()
    {
        m_currentLevel = Mathf.Max(1, GameState.GetInt(levelKey));

        int earnedLevel = 1 + AchievementManager.Instance.CompletedAchievementCount / achievementsPerLevel;
        if (levelDescriptors.Length > 0)
            earnedLevel = Mathf.Min(earnedLevel, levelDescriptors.Length);

        if (earnedLevel > m_currentLevel)
        {
            m_currentLevel = earnedLevel;
            GameState.SetInt(levelKey, m_currentLevel);
            GameState.Save();
        }
    }
}
