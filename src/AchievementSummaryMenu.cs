using UnityEngine;

/// <summary>
/// Shown after a run in which missions were completed: the summary of the active missions. Going
/// on leads to the finish menu, or back to the title when no run has just finished.
/// </summary>
public class AchievementSummaryMenu : Menu
{
    public AchievementSummaryPanel achievementSummaryPanel;

    public override void OnOpen()
    {
        base.OnOpen();

        achievementSummaryPanel.Show();
    }

    public override void OnClose()
    {
        base.OnClose();

        achievementSummaryPanel.Hide();
    }

    public override bool OnBack()
    {
        OnContinuePress();
        return true;
    }

    public void OnContinuePress()
    {
        if (SkiGameManager.Instance.Finished)
            MenuManager.Instance.Push(SkiGameManager.Instance.finishMenu);
        else
            MenuManager.Instance.PopMenu();
    }
}
