/*
 * Exit button whose click calls the common exit-game dialogue routine; its start-up check never
 * hides it.
 */
using UnityEngine;

public class ExitDetailButton : MonoBehaviour
{


	// Use this for initialization
	void Start () {
		bool isCanUse = true;
		if (!isCanUse) {
			gameObject.SetActive(false);
		}
	}
	
	void OnClick()
	{
        Debug.Log("xxx ExitDetailButton");
        CommonDialogues.ExitGame();
	}
}
