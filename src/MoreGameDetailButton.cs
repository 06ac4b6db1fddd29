/*
 * More-games button that deactivates itself at start when the manager says not to show more games,
 * and rechecks that permission on every click.
 */
using UnityEngine;

public class MoreGameDetailButton : MonoBehaviour 
{


	// Use this for initialization
	void Start () {
		bool isCanUse = Normerix1Manager.Instance.NeedShowMoreGame ();

		if (!isCanUse) {
			gameObject.SetActive (isCanUse);
		}
	}
	
	void OnClick()
	{
        if (Normerix1Manager.Instance.NeedShowMoreGame())
        {
            Normerix1Manager.Instance.DoShowMoreGame();
        }
        Debug.Log("xxx MoreGameDetailButton");
	}
}
