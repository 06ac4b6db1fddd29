using UnityEngine;

/// <summary>
/// Which menu position shows today's hint. The main menu picks a position when a refresh is due
/// (the first visit of a day, or after a run) and no hint is waiting; the hint stays until that
/// menu is opened. Kept in GameState for the day it was picked.
/// </summary>
public class DailyHintManager : MonoBehaviour
{
    private static readonly string positionKey = "DailyHintPosition";
    private static readonly string dayKey = "DailyHintDay";

    public static DailyHintManager Instance { get; private set; }

    private bool m_needRefresh;

    private string Today { get { return NTP.LocalNow.ToString("yyyyMMdd"); } }

    public DailyHint.DailyHintPosition currentPosition
    {
        get
        {
            // A hint left from an earlier day has lapsed.
            if (GameState.GetString(dayKey) != Today || !GameState.HasKey(positionKey))
                return DailyHint.DailyHintPosition.DailyHint_None;
            return (DailyHint.DailyHintPosition)GameState.GetInt(positionKey);
        }
    }

    public bool needRefresh
    {
        get { return m_needRefresh || GameState.GetString(dayKey) != Today; }
        set
        {
            m_needRefresh = value;
            // A handled refresh also counts as today's.
            if (!value && GameState.GetString(dayKey) != Today)
            {
                GameState.SetString(dayKey, Today);
                GameState.DeleteKey(positionKey);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void ShowPosition(DailyHint.DailyHintPosition position)
    {
        GameState.SetString(dayKey, Today);
        GameState.SetInt(positionKey, (int)position);
    }

    /// <summary>
    /// The player opened the hinted menu: its hint is done.
    /// </summary>
    public void FinishShowPosition(DailyHint.DailyHintPosition position)
    {
        if (currentPosition == position)
            GameState.DeleteKey(positionKey);
    }
}
