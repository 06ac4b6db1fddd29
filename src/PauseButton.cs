/*
 * Toggles pause from the HUD. When not paused, it hides the coin magnet and booster icons and,
 * during play, may show an ad before pushing the pause menu. When paused, it pops the menu and
 * shows the icons again.
 */
using UnityEngine;
using UnityEngineX;

[RequireComponent(typeof(UIButton))]
public class PauseButton : MonoBehaviour 
{
    public void OnClick()
	{
        MenuManager menuMgr = FindObjectOfType(typeof(MenuManager)) as MenuManager;
        // Both icons are looked up by fixed scene path from the root on each click, and are
        // toggled only when both are found.
        Transform coinMagnetTransform = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_CoinMagnet");
        Transform spdupTransform = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_Booster");
        if (!SkiGameManager.Instance.Paused)
        {
            if (coinMagnetTransform && spdupTransform)
            {
                coinMagnetTransform.gameObject.SetActive(false);
                spdupTransform.gameObject.SetActive(false);
            }
            if (SkiGameManager.Instance.CurrentState == SkiGameManager.State.Playing)
            {
                if (Normerix1Manager.Instance.NeedShowAds())
                {
                    Normerix1Manager.Instance.DoShowShowAds();
                }
                menuMgr.Push(SkiGameManager.Instance.pauseMenu);
            }
        }
        else
        {
            menuMgr.PopMenu();
            if (coinMagnetTransform != null && spdupTransform != null)
            {
                coinMagnetTransform.gameObject.SetActive(true);
                spdupTransform.gameObject.SetActive(true);
            }
        }
	}
}
