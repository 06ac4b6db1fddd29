/*
 * Sets the attached UILabel's text once at Start to the localised string for Key2.
 */
using UnityEngine;

public class SetLabelText : MonoBehaviour {
	public string Key1;
	public string Key2;
	private UILabel label;
	// Use this for initialization
	void Start () {
		Locale locale = LocaleManager.Instance.locale;
		label = GetComponent<UILabel>();
		label.text = locale.Localise(Key2);
	}
}
