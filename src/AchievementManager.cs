using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The missions. The first three incomplete achievements, in order, are the active ones. A mission
/// completed during a run stays in the active list, so the post-game summary can show it, until the
/// list is reloaded between runs.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance { get; private set; }

    public Achievement[] achievements;          // every mission, in the order they become active
    public int activeAchievementCount = 3;
    public Transition peekTransition;           // the mission list shown briefly as a run starts

    private List<Achievement> m_activeAchievements = new List<Achievement>();
    private int m_completedAchievementCount;

    public List<Achievement> ActiveAchievements { get { return m_activeAchievements; } }

    /// <summary>
    /// The count as of the last CountCompletedAchievements.
    /// </summary>
    public int CompletedAchievementCount { get { return m_completedAchievementCount; } }

    /// <summary>
    /// True when saved completions changed since they were last counted.
    /// </summary>
    public bool HasPendingDemoStateChange
    {
        get { return achievements.Count(a => a.IsComplete) != m_completedAchievementCount; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void CountCompletedAchievements()
    {
        m_completedAchievementCount = achievements.Count(a => a.IsComplete);
    }

    public void PopulateActiveAchievements()
    {
        m_activeAchievements.Clear();
        m_activeAchievements.AddRange(achievements.Where(a => !a.IsComplete).Take(activeAchievementCount));
    }

    /// <summary>
    /// Between runs, completed missions give their places to the next incomplete ones.
    /// </summary>
    public void ReloadActiveAchievements()
    {
        PopulateActiveAchievements();
    }

    /// <summary>
    /// Only the active, incomplete missions are enabled during a run.
    /// </summary>
    public void RefreshAchievementEnable()
    {
        foreach (Achievement achievement in achievements)
        {
            achievement.enabled = m_activeAchievements.Contains(achievement) && !achievement.IsComplete;
        }
    }

    /// <summary>
    /// Recounts completions after the saved state changed, and lets the level follow.
    /// </summary>
    public void RefreshAfterSynchronise()
    {
        CountCompletedAchievements();
        LevelManager.Instance.Load();
    }

    /// <summary>
    /// Shows the mission list for a few seconds of game time; a pause holds it on screen.
    /// </summary>
    public void PeekAchiementList(float seconds)
    {
        // The scene may have no list to peek.
        if (peekTransition == null)
            return;

        peekTransition.SetAutoShow();
        CancelInvoke("StopPeekAchievementList");
        Invoke("StopPeekAchievementList", seconds);
    }

    public void ForceStopPeekAchievementList()
    {
        CancelInvoke("StopPeekAchievementList");
        StopPeekAchievementList();
    }

    private void StopPeekAchievementList()
    {
        if (peekTransition != null)
            peekTransition.SetAutoHide();
    }
}
