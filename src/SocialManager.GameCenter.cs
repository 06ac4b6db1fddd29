/*
 * Extends SocialManager_None with only a public array of leaderboard id strings.
 */
using UnityEngine;


using RSG;

public class SocialManager_GameCenter : SocialManager_None
{
	public string[] leaderboardIDs;
}
