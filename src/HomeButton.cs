/*
 * On click, restarts the ski game manager in its Title restart mode.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class HomeButton : MonoBehaviour 
{
	public void OnClick()
	{
        SkiGameManager.Instance.Restart(SkiGameManager.RestartMode.Title);
    }
}
