/*
 * On press, auto-hides the popup's transition during play, and pops the current menu otherwise.
 */
using UnityEngine;

public class MissionPopupBackButton : MonoBehaviour
{
    public Transition transition;

    public void OnPress()
    {
        if (SkiGameManager.Instance.CurrentState == SkiGameManager.State.Playing)
        {
            transition.SetAutoHide();
        }
        else
        {
            MenuManager.Instance.PopMenu();
        }
    }
}
