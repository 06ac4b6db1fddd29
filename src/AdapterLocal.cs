/*
 * On awake, sets the sibling local tween's show and hide local positions from the Android fields,
 * or deactivates the object when the show position is zero.
 */
using UnityEngine;

public class AdapterLocal : MonoBehaviour
{
	public TranslateTweenLocal local =null;
	public Vector3 iosShowScreenPos;
	public Vector3 iosHideScreenPos;
	
	public Vector3 androidShowScreenPos;
	public Vector3 androidHideScreenPos;
	
	void Awake()
	{
		local = GetComponent<TranslateTweenLocal>();
		if (androidShowScreenPos == Vector3.zero) {
			gameObject.SetActive(false);
		} else {
			local.ShowLocalPos = androidShowScreenPos;
			local.HideLocalPos = androidHideScreenPos;
		}
	}
}
