/*
 * On start, sets the required UILabel to the app version followed by its version code in
 * parentheses.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class SetBuildVersion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UILabel label = gameObject.GetComponent<UILabel>();
		label.text = AppVersion.Get() + '(' + AppVersion.GetVersionCode() + ')';	
	}
}
