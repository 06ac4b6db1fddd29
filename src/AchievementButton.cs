/*
 * On click, asks the social manager to authenticate; when the result arrives it opens the
 * achievement screen, or shakes the button if sign-in failed.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour 
{
	public void OnClick()
	{
        SocialManager.Instance.OnAuthenticationFinished += ShowAchievementIfAuthenticated;
        SocialManager.Instance.Authenticate(true);
    }

    public void ShowAchievementIfAuthenticated(bool success)
    {
        if(success)
        {
            SocialManager.Instance.ShowAchievementUI();
        }
        else
        {
            Vector3 amount = new Vector3(0, 0f, 25f);
            float time = 0.3f;
			Go.to(transform, time, new GoTweenConfig().shake(amount, GoShakeType.Eulers, 1, false));
		}

		// Unsubscribing after each result stops repeated clicks from stacking handlers that would
		// all fire together.
		SocialManager.Instance.OnAuthenticationFinished -= ShowAchievementIfAuthenticated;
	}
}
