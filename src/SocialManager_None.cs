using UnityEngine;
using System;

/// <summary>
/// The social manager of a platform without a social service: sign-in fails at once, and so do
/// score submits, score loads and photo loads. Nothing is shown.
/// </summary>
public class SocialManager_None : SocialManager
{
    public override bool CanAuthenticate { get { return false; } }

    public override bool IsAuthenticated { get { return false; } }

    public override string PlayerName { get { return string.Empty; } }

    public override string PlayerIdentifier { get { return string.Empty; } }

    public override string PlayerPortraitKey { get { return string.Empty; } }

    /// <summary>
    /// Null rather than an empty array, so a caller must check it before iterating.
    /// </summary>
    public override string[] LeaderboardIDs { get { return null; } }

    protected override void DoAuthenticate(bool force)
    {
        HandleSignInFailed("No social platform");
    }

    protected override void DoSignOut()
    {
        // Sign-out is reported as succeeded, unlike sign-in.
        HandleSignOutSucceeded();
    }

    protected override void DoSubmitScore(string leaderboardId, long score)
    {
        HandleSubmitScoreFailed("No social platform");
    }

    protected override void DoSetAchievementProgress(string achievementId, int progress)
    {
        // Progress goes nowhere and no failure handler is called, only the log.
        Debug.Log("No social platform: achievement " + achievementId + " progress " + progress + " not sent");
    }

    protected override void DoUnlockAchievement(string achievementId)
    {
        Debug.Log("No social platform: achievement " + achievementId + " not unlocked");
    }

    protected override void DoLoadScores(string leaderboardId, LeaderboardUserScope userScope)
    {
        HandleLoadScoresFailed("No social platform");
    }

    protected override void DoLoadPortrait(string key, Action<string, bool> callback)
    {
        // Answers at once with false, passing the key back unchanged.
        callback(key, false);
    }

    protected override void DoLoadPlayerProfilePhoto()
    {
        HandleLoadPlayerProfilePhotoFailed("No social platform");
    }

    protected override void DoShowLeaderboardUI(string leaderboardId)
    {
        Debug.Log("No social platform: leaderboard " + leaderboardId + " not shown");
    }

    protected override void DoShowAchievementUI()
    {
        Debug.Log("No social platform: achievements not shown");
    }
}
