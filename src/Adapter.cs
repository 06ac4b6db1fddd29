/*
 * On awake, copies the Android show and hide positions into the sibling screen-relative tween, or
 * deactivates the object when the Android show position is zero.
 */
using UnityEngine;

public class Adapter : MonoBehaviour 
{
	public TranslateTweenScreenRelative relative =null;
	public Vector3 iosShowScreenPos;
	public Vector3 iosHideScreenPos;

	public Vector3 androidShowScreenPos;
	public Vector3 androidHideScreenPos;

	void Awake()
	{
		relative = GetComponent<TranslateTweenScreenRelative>();

		if (androidShowScreenPos == Vector3.zero) {
			gameObject.SetActive(false);
		} else {
			relative.ShowScreenPos = androidShowScreenPos;
			relative.HideScreenPos = androidHideScreenPos;
		}
	}
}
