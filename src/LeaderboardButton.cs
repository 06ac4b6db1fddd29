/*
 * On click, asks for authentication like the achievement button, then opens the leaderboard UI for
 * the current slope or shakes the button on failure.
 */
using UnityEngine;

public class LeaderboardButton : MonoBehaviour 
{
	public void OnClick()
	{
		SocialManager.Instance.OnAuthenticationFinished += ShowLeaderboardIfAuthenticated;
		SocialManager.Instance.Authenticate(true);
	}

	public void ShowLeaderboardIfAuthenticated(bool success)
	{
		if(success)
		{
			Slope slope = Slope.Instance;

			// With no Slope instance, an empty leaderboard id is passed.
			SocialManager.Instance.ShowLeaderboardUI(
				(slope != null ? slope.leaderboardId : string.Empty));
		}
		else
		{
			Vector3 amount = new Vector3(0, 0f, 25f);
			float time = 0.3f;
			Go.to(transform, time, new GoTweenConfig().shake(amount, GoShakeType.Eulers, 1, false));
		}
		
		// Removing the handler keeps one subscription per click.
		SocialManager.Instance.OnAuthenticationFinished -= ShowLeaderboardIfAuthenticated;
	}
}
