using UnityEngine;

/// <summary>
/// Shown at the first launch instead of the main menu; continuing (or back) goes on to the main
/// menu, and it is not shown again.
/// </summary>
public class TutorialMenu : Menu
{
    private const string SeenKey = "TutorialSeen";

    public bool Seen
    {
        get { return GameState.HasKey(SeenKey); }
    }

    public override void OnClose()
    {
        base.OnClose();

        GameState.SetInt(SeenKey, 1);
        GameState.Save();
    }

    public override bool OnBack()
    {
        OnContinuePress();
        return true;
    }

    public void OnContinuePress()
    {
        MenuManager.Instance.PopAndPush(MenuManager.Instance.GetMainMenu());
    }
}
