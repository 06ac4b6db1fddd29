using UnityEngine;

public class GUIDebugText : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// timeScale 0 shows "paused".
		if(Time.timeScale > 0){
			float fps = 1f / Time.smoothDeltaTime;
			// Readings of 100 or more leave the previous text. For example, 0.02 s gives 50 fps.
			if(fps < 100)
				guiText.text = string.Format("{0:0} fps", fps);
		}else{
			guiText.text = "paused";
		}
	}
}
