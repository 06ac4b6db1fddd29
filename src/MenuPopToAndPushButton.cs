/*
 * On click, finds the scene's menu manager and pops back to one menu before pushing another.
 */
using UnityEngine;

public class MenuPopToAndPushButton : MonoBehaviour 
{
    public Menu popToMenu;
    public Menu pushMenu;

    public void OnClick()
    {
        MenuManager menuMgr = FindObjectOfType(typeof(MenuManager)) as MenuManager;
        menuMgr.PopToAndPush(popToMenu, pushMenu);
    }
}
