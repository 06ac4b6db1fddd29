/*
 * Restarts the game in the configured mode, QuickSki by default, unless the menu manager is
 * blocked.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class RestartButton : MonoBehaviour 
{
	public SkiGameManager.RestartMode restartMode = SkiGameManager.RestartMode.QuickSki;

	public void OnClick()
	{
        if (!MenuManager.Instance.IsBlocked)
		{
			SkiGameManager.Instance.Restart(restartMode);
		}
    }
}
