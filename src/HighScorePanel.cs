using UnityEngine;

/// <summary>
/// The high-score panel of one leaderboard scope: the player's new score, the entry it is shown
/// against (the player's own place, or the friend beaten) and a portrait.
/// </summary>
public class HighScorePanel : MonoBehaviour
{
    public LeaderboardUserScope scope;
    public Transition transition;

    [SerializeField] private UILabel m_nameLabel;
    [SerializeField] private UILabel m_scoreLabel;
    [SerializeField] private UILabel m_displayedScoreLabel;
    [SerializeField] private UITexture m_portrait;

    /// <summary>
    /// The name shown with the entry.
    /// </summary>
    public string Name
    {
        set { m_nameLabel.text = value; }
    }

    public void Setup(float newHighScore, LeaderboardScore displayedScore)
    {
        m_scoreLabel.text = newHighScore.ToString("N0");
        m_nameLabel.text = displayedScore.name;
        m_displayedScoreLabel.text = displayedScore.score.ToString("N0");
    }

    public void SetPortraitTexture(Texture2D texture, bool visible, bool makePixelPerfect)
    {
        m_portrait.mainTexture = texture;
        m_portrait.gameObject.SetActive(visible && texture != null);
        if (makePixelPerfect)
            m_portrait.MakePixelPerfect();
    }
}
