using UnityEngine;
using System;

/// <summary>
/// One free mystery box a day, by NTP time. The time of the last free box is kept in GameState; a
/// clock that went back before it is taken as cheating.
/// </summary>
public class DailyMysteryBoxManager : MonoBehaviour
{
    public enum BoxState
    {
        Ready,
        Already,
        CheatReady
    }

    private static readonly string lastUseKey = "DailyMysteryBoxLastUse";

    public static DailyMysteryBoxManager Instance { get; private set; }

    /// <summary>
    /// True when today's free box can be taken.
    /// </summary>
    public bool IsCanuse
    {
        get { return GetDailyBoxState() == BoxState.Ready; }
    }

    void Awake()
    {
        Instance = this;
    }

    public BoxState GetDailyBoxState()
    {
        long lastUseBinary;
        if (!long.TryParse(GameState.GetString(lastUseKey), out lastUseBinary))
            return BoxState.Ready;

        DateTime now = NTP.UTCNow;
        DateTime lastUse = DateTime.FromBinary(lastUseBinary);
        if (now < lastUse)
            return BoxState.CheatReady;

        // A new local day brings a new box.
        return now.ToLocalTime().Date > lastUse.ToLocalTime().Date ? BoxState.Ready : BoxState.Already;
    }

    /// <summary>
    /// Takes today's free box: true when it was there to take.
    /// </summary>
    public bool TryUse()
    {
        if (!IsCanuse)
            return false;

        GameState.SetString(lastUseKey, NTP.UTCNow.ToBinary().ToString());
        GameState.Save();
        return true;
    }
}
