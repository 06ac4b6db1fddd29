using System;

/// <summary>
/// The daily login reward (meiri lingqu): the time from NTP, the first login of each day, and the
/// count of consecutive login days kept in GameState "dijitianqiandao".
/// </summary>
public class MeiRiLingQuManager
{
    private static MeiRiLingQuManager m_instance;

    private static readonly string dayCountKey = "dijitianqiandao";
    private static readonly string lastLoginDayKey = "qiandaoLastDay";

    /// <summary>
    /// True once the time has been got; until then rewards cannot be claimed.
    /// </summary>
    public bool m_hasNet = false;

    /// <summary>
    /// Raised when the time has been got.
    /// </summary>
    public event Action m_eventTimeGetSucess;

    public static MeiRiLingQuManager getInstance()
    {
        if (m_instance == null)
            m_instance = new MeiRiLingQuManager();
        return m_instance;
    }

    /// <summary>
    /// Takes the current time from NTP, in seconds since 1970 (UTC).
    /// </summary>
    public long GetUnixTime()
    {
        long unixTime = (long)(NTP.UTCNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        m_hasNet = true;
        if (m_eventTimeGetSucess != null)
            m_eventTimeGetSucess();
        return unixTime;
    }

    /// <summary>
    /// True on the first call of each local day. A login the day after the last one adds to the
    /// count of consecutive days; a missed day starts it again from 1.
    /// </summary>
    public bool dayFirstLogin()
    {
        int today = (int)(NTP.LocalNow.Date - new DateTime(1970, 1, 1)).TotalDays;
        int lastDay = GameState.GetInt(lastLoginDayKey);
        if (today <= lastDay)
            return false;

        int dayCount = (today == lastDay + 1) ? GameState.GetInt(dayCountKey) + 1 : 1;
        GameState.SetInt(dayCountKey, dayCount);
        GameState.SetInt(lastLoginDayKey, today);
        GameState.Save();
        return true;
    }

    /// <summary>
    /// True once every login reward has been claimed.
    /// </summary>
    public bool NeedHideMeriLingQuButton()
    {
        for (int i = 0; i < qiandaodragpanel.m_count; i++)
        {
            if (GameState.GetString("qiandao" + i) != "true")
                return false;
        }
        return true;
    }
}
