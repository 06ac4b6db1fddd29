using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// The mission summary: the active missions, a star per completed one beside the player's rank,
/// and a celebration when all of them are complete. Show plays it, and onFinish runs once it has
/// been on screen for its duration.
/// </summary>
public class AchievementSummaryPanel : MonoBehaviour
{
    public AchievementList achievementList;
    public Transition rankTransition;
    public AllAchievementCompletePanel allAchievementComplete;

    public System.Action onFinish;

    // The summary's own part of the screen, shown by Show and hidden by Hide.
    [SerializeField] private Transition m_summaryTransition;
    [SerializeField] private UISprite[] m_stars;
    [SerializeField] private string m_filledStarSprite;
    [SerializeField] private string m_emptyStarSprite;
    [SerializeField] private float m_showDuration = 2f;

    public void Show()
    {
        m_summaryTransition.SetAutoShow();
        rankTransition.SetAutoShow();
        achievementList.Show();
        UpdateStars();

        var achievements = AchievementManager.Instance.ActiveAchievements;
        if (achievements.Count > 0 && achievements.All(a => a.IsComplete))
            allAchievementComplete.Show();
        else
            allAchievementComplete.Hide();

        StopAllCoroutines();
        StartCoroutine(Finish());
    }

    public void Hide()
    {
        StopAllCoroutines();
        m_summaryTransition.SetAutoHide();
        allAchievementComplete.Hide();
    }

    /// <summary>
    /// One star per active mission, filled for the completed ones.
    /// </summary>
    public void UpdateStars()
    {
        var achievements = AchievementManager.Instance.ActiveAchievements;
        for (int i = 0; i < m_stars.Length; i++)
        {
            bool complete = i < achievements.Count && achievements[i].IsComplete;
            m_stars[i].spriteName = complete ? m_filledStarSprite : m_emptyStarSprite;
        }
    }

    IEnumerator Finish()
    {
        // Real time, so the summary ends while the game is paused.
        float time = 0f;
        while (time < m_showDuration)
        {
            time += RealTime.deltaTime;
            yield return null;
        }

        if (onFinish != null)
            onFinish();
    }
}
