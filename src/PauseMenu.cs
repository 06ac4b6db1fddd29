/*
 * Pause menu that also stops the achievement-list peek after the base close.
 */
using UnityEngine;

public class PauseMenu : Menu
{
	public override void OnClose()
	{
		base.OnClose();
		AchievementManager.Instance.ForceStopPeekAchievementList();
	}	
}
