/*
 * Deactivates its own game object on its first Start.
 */
using UnityEngine;

public class MainMenuFriendButton : MonoBehaviour 
{
	void Start()
	{
		gameObject.SetActive(false);
	}
}
