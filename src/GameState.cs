using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved state of the game, kept in PlayerPrefs: plain keys, currencies, summed totals,
/// mystery chest counts and the local high scores of each leaderboard. Save writes it out.
/// </summary>
public static class GameState
{
    private const int k_maxHighScores = 10;            // kept per leaderboard
    private const string k_leaderboardsKey = "HighScore_Leaderboards";

    /// <summary>
    /// GameState is static over PlayerPrefs, so it is always there.
    /// </summary>
    public static bool IsInstantiated
    {
        get { return true; }
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    // Totals (coins collected, restarts, ...); a cloud copy would be merged by summing them.
    public static int GetSummedInt(string key)
    {
        return GetInt(key);
    }

    public static void IncrementSummedInt(string key, int amount)
    {
        SetInt(key, GetInt(key) + amount);
    }

    public static int GetCurrencyCount(Currency currency)
    {
        return GetInt("Currency_" + currency);
    }

    public static void IncrementCurrencyCount(Currency currency, int amount)
    {
        SetInt("Currency_" + currency, GetCurrencyCount(currency) + amount);
    }

    /// <summary>
    /// Adds count chests to the rare or the common MysteryContainer.
    /// </summary>
    public static void IncrementMysteryBoxCount(int count, bool rare)
    {
        MysteryItem.Rarity rarity = rare ? MysteryItem.Rarity.Rare : MysteryItem.Rarity.Common;
        foreach (Consumable consumable in ItemManager.Instance.consumables)
        {
            MysteryContainer container = consumable as MysteryContainer;
            if (container && container.rarity == rarity)
            {
                container.CurrentCount += count;
                return;
            }
        }
    }

    /// <summary>
    /// True when score would be among the best places scores of the leaderboard.
    /// </summary>
    public static bool IsHighScore(int places, string leaderboardId, float score)
    {
        List<Profile.LeaderboardEntry> entries = GetHighScoreEntries(leaderboardId);
        return entries.Count < places || (long)score > entries[places - 1].score;
    }

    /// <summary>
    /// Stores the score in its place and returns its entry (null if it is not among the kept
    /// ones). rank is the player's rank at the time.
    /// </summary>
    public static Profile.LeaderboardEntry AddHighScore(string leaderboardId, string name, float score, int rank)
    {
        List<Profile.LeaderboardEntry> entries = GetHighScoreEntries(leaderboardId);

        int position = 0;
        while (position < entries.Count && entries[position].score >= (long)score)
            position++;
        if (position >= k_maxHighScores)
            return null;

        entries.Insert(position, new Profile.LeaderboardEntry(name, (long)score, rank, null));
        if (entries.Count > k_maxHighScores)
            entries.RemoveAt(k_maxHighScores);

        string key = HighScoreKey(leaderboardId);
        for (int i = 0; i < entries.Count; i++)
        {
            SetString(key + i + "_Name", entries[i].name);
            SetInt(key + i + "_Score", (int)entries[i].score);
            SetInt(key + i + "_Rank", entries[i].index);
        }
        SetInt(key + "Count", entries.Count);

        string leaderboards = GetString(k_leaderboardsKey);
        if (System.Array.IndexOf(leaderboards.Split('\n'), leaderboardId) < 0)
            SetString(k_leaderboardsKey, leaderboards + leaderboardId + "\n");

        return GetHighScoreEntries(leaderboardId)[position];
    }

    /// <summary>
    /// The leaderboard's local high scores, best first.
    /// </summary>
    public static List<Profile.LeaderboardEntry> GetHighScoreEntries(string leaderboardId)
    {
        List<Profile.LeaderboardEntry> entries = new List<Profile.LeaderboardEntry>();
        string key = HighScoreKey(leaderboardId);
        int count = GetInt(key + "Count");
        for (int i = 0; i < count; i++)
        {
            entries.Add(new Profile.LeaderboardEntry(GetString(key + i + "_Name"), GetInt(key + i + "_Score"), GetInt(key + i + "_Rank"), key + i + "_Name"));
        }
        return entries;
    }

    /// <summary>
    /// Hands the best local score of each leaderboard to the social platform.
    /// </summary>
    public static void SubmitScores()
    {
        foreach (string leaderboardId in GetString(k_leaderboardsKey).Split('\n'))
        {
            if (leaderboardId.Length == 0)
                continue;

            List<Profile.LeaderboardEntry> entries = GetHighScoreEntries(leaderboardId);
            if (entries.Count > 0)
                SocialManager.Instance.SubmitScore(leaderboardId, (int)entries[0].score, null);
        }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Brings the saved copy up to date; there is no cloud copy here, so it is a save.
    /// </summary>
    public static void Synchronise()
    {
        Save();
    }

    private static string HighScoreKey(string leaderboardId)
    {
        return "HighScore_" + leaderboardId + "_";
    }
}
