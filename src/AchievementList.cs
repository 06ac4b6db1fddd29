using UnityEngine;

/// <summary>
/// The list of active missions: each row has the mission's description and a tick once complete.
/// One row can be highlighted, e.g. the mission a skip item would complete.
/// </summary>
public class AchievementList : MonoBehaviour
{
    [SerializeField] private UILabel[] m_descriptions;
    [SerializeField] private GameObject[] m_ticks;
    [SerializeField] private Color m_highlightColor = Color.yellow;
    [SerializeField] private Color m_normalColor = Color.white;

    // A list on a panel that comes and goes (the pause menu's, the peek as a run starts) fills
    // itself each time it appears.
    void OnEnable()
    {
        if (AchievementManager.Instance != null)
            Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        Locale locale = LocaleManager.Instance.locale;
        var achievements = AchievementManager.Instance.ActiveAchievements;
        for (int i = 0; i < m_descriptions.Length; i++)
        {
            bool hasAchievement = i < achievements.Count;
            m_descriptions[i].text = hasAchievement ? locale.Localise(achievements[i].description) : string.Empty;
            m_ticks[i].SetActive(hasAchievement && achievements[i].IsComplete);
        }

        HighlightAchievement(-1);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Highlights the row of the active mission at index; -1 highlights none.
    /// </summary>
    public void HighlightAchievement(int index)
    {
        for (int i = 0; i < m_descriptions.Length; i++)
            m_descriptions[i].color = i == index ? m_highlightColor : m_normalColor;
    }
}
