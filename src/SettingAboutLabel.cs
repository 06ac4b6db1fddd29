/*
 * Chooses the about text key for the LocalizeWidget on the same object from the channel name.
 */
using UnityEngine;

public class SettingAboutLabel : MonoBehaviour 
{
	void Start () 
	{
	
	}

	/// <summary>
	/// Runs in Awake, so the key is set before LocalizeWidget.Start reads it.
	/// </summary>
	void Awake()
	{
		LocalizeWidget label = GetComponent<LocalizeWidget>();
		string key = "SETTINGS_UI_ABOUT_DETAIL";
		var channelName = Normerix1Manager.Instance.GetChannelName();
 		if(channelName == "telecom" || channelName == "telecom3") {
			key += "_TELECOM";
		} else if(channelName == "tencent") {
 			key += "_TENCENT";
 		}
		label.key = key;
	}
}
