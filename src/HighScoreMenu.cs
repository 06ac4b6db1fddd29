/*
 * Shows the high-score panel that matches a leaderboard scope and hides all the others. It can
 * also bind a local leaderboard entry, whose name PlayerName reads and edits. Closing submits,
 * which copies the entry's name into SkiGameManager.LastPlayerName and saves GameState; it then
 * clears the entry and hides the current panel. The PlayerName setter writes into the entry, so it
 * needs the four-argument Setup to have run.
 */
using UnityEngine;

public class HighScoreMenu : Menu
{
	public HighScorePanel[] highScorePanels;

    public int maxPlayerNameLength;

    public LeaderboardRankImageSet rankImageSet;

    private Profile.LeaderboardEntry m_localLeaderboardEntry;

    private HighScorePanel m_currentPanel;

    public string PlayerName
    {
        // Without a bound entry, the last saved player name is returned.
        get { return m_localLeaderboardEntry != null ? m_localLeaderboardEntry.name : SkiGameManager.Instance.LastPlayerName; }
        set
        {
            m_localLeaderboardEntry.name = value;
            m_currentPanel.Name = value;
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        Submit();

        m_localLeaderboardEntry = null;
        // OnClose expects Setup to have chosen a panel.
        m_currentPanel.transition.SetAutoHide();
        m_currentPanel = null;
    }

    /// <summary>
    /// Back and the continue button both push the post-game menu.
    /// </summary>
    public override bool OnBack()
    {
        MenuManager menuManager = MenuManager.Instance;
        menuManager.Push(SkiGameManager.Instance.GetPostGameMenu());
        return true;
    }

    private void SetCurrentPanel(HighScorePanel panel, LeaderboardUserScope scope, float newHighScore, LeaderboardScore displayedScore)
    {
        m_currentPanel = panel;
        m_currentPanel.Setup(newHighScore, displayedScore);
        m_currentPanel.transition.SetAutoShow();
    }
	
	public void Setup(LeaderboardUserScope scope, float newHighScore, LeaderboardScore displayedScore)
	{
        Debug.Log("Setup HighScoreMenu " + scope + " " + newHighScore);

        // When several panels share the scope, the last one becomes current. When none match,
        // m_currentPanel keeps its previous value.
        foreach (HighScorePanel panel in highScorePanels)
		{
            if (panel.scope == scope)
			{
                SetCurrentPanel(panel, scope, newHighScore, displayedScore);
			}
            else
            {
                panel.transition.SetAutoHide();
            }
		}
	}

    public override void OnOpen()
    {
        base.OnOpen();
    }

    public void Setup(LeaderboardUserScope scope, float newHighScore, LeaderboardScore displayedScore, Profile.LeaderboardEntry localLeaderboardEntry)
    {
        Setup(scope, newHighScore, displayedScore);

        m_localLeaderboardEntry = localLeaderboardEntry;

        // The portrait texture is chosen by the entry's index.
        Texture2D texture = rankImageSet.GetTexture(m_localLeaderboardEntry.index);
        m_currentPanel.SetPortraitTexture(texture, true, true);
    }

    public void Submit()
    {
        if (m_localLeaderboardEntry != null)
        {
            SkiGameManager.Instance.LastPlayerName = m_localLeaderboardEntry.name;
        }

        GameState.Save();
    }

    public void OnContinuePress()
    {
        MenuManager.Instance.Push(SkiGameManager.Instance.GetPostGameMenu());
    }
}
