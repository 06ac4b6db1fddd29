/*
 * Back button that returns to the title screen when a saved flag asks for it, and otherwise steps
 * the menu manager back one menu.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class MenuBackButton : MonoBehaviour 
{
	public void OnClick()
	{
        // The flag is reset and saved before the restart, so the next back press takes the normal
        // path.
        if (GameState.GetString("ShouldBackToMainMenu").Equals("true"))
        {
            GameState.SetString("ShouldBackToMainMenu", "false");
            GameState.Save();
            MenuManager.Instance.GetMainMenu().state = MainMenu.State.Default;
            SkiGameManager.Instance.Restart(SkiGameManager.RestartMode.Title);
        }
        else
        {
            if (enabled)
            {
                MenuManager menuMgr = MenuManager.Instance;
                if (menuMgr)
                {
                    menuMgr.MenuBack();
                }
            }
        }
	}
}
