/// <summary>
/// Whose scores a leaderboard request is about: the player's own, the player's friends', or the
/// scores kept on this device.
/// </summary>
public enum LeaderboardUserScope
{
    Self,
    Friends,
    Local
}
