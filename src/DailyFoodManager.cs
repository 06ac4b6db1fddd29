using UnityEngine;
using System;

/// <summary>
/// The daily food challenge: one dish a day, and a row of rewards earned on consecutive days, the
/// last being the jackpot. A day counts once its key (TodayKey) is in GameState. In a run, the dish's
/// ingredients not yet found lie on the slope ahead, one every ingredientSpacing.
/// </summary>
public class DailyFoodManager : MonoBehaviour
{
    private static readonly string dayCounterKey = "DailyFoodDayCounter";
    private static readonly string lastDayKey = "DailyFoodLastDay";

    public static DailyFoodManager Instance { get; private set; }

    public Food[] foods;        // one a day, in turn
    public Item[] items;        // the reward of each consecutive day
    public float ingredientSpacing = 50.0f;

    private Food m_currentFood;
    private int m_currentDay = -1;

    public Food CurrentFood { get { return m_currentFood; } }

    public string TodayKey { get { return "DailyFood_" + NTP.LocalNow.ToString("yyyyMMdd"); } }

    /// <summary>
    /// Index in items of today's reward: the days done in a row before today, starting again after
    /// the jackpot or a missed day.
    /// </summary>
    public int DayCounter
    {
        get
        {
            if (items.Length == 0)
                return 0;

            int lastDay = GameState.GetInt(lastDayKey);
            int counter = GameState.GetInt(dayCounterKey);
            if (lastDay == Today)
                return counter;
            if (lastDay == Today - 1)
                return (counter + 1) % items.Length;
            return 0;
        }
    }

    public Item TodayItem
    {
        get { return items[DayCounter]; }
    }

    public Item TomorrowItem
    {
        get { return items[(DayCounter + 1) % items.Length]; }
    }

    /// <summary>
    /// Time left until the next challenge at local midnight, as hh:mm:ss.
    /// </summary>
    public string TimeUntilNextChallengeString
    {
        get
        {
            DateTime now = NTP.LocalNow;
            TimeSpan left = now.Date.AddDays(1) - now;
            return string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
        }
    }

    private int Today
    {
        get { return (int)(NTP.LocalNow.Date - new DateTime(1970, 1, 1)).TotalDays; }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Picks today's dish; on a new day its ingredients start uncollected. As a run spawns, the
    /// ones not found yet are queued on the slope, unless today is already won.
    /// </summary>
    public void RefreshCurrentFood()
    {
        int today = Today;
        if (foods.Length == 0)
        {
            m_currentFood = null;
            return;
        }

        m_currentFood = foods[today % foods.Length];
        if (today != m_currentDay)
        {
            m_currentDay = today;
            foreach (Food.IngredientSlot slot in m_currentFood.Slots)
            {
                slot.collected = false;
            }
        }

        if (SkiGameManager.Instance.CurrentState != SkiGameManager.State.Spawning || GameState.HasKey(TodayKey))
            return;

        float distance = 0;
        foreach (Food.IngredientSlot slot in m_currentFood.Slots)
        {
            if (!slot.collected)
            {
                distance += ingredientSpacing;
                SpawnManager.ForegroundInstance.QueueSpawn(slot.ingredient.GetComponent<SpawnParams>(), SpawnManager.SpawnFlags.None, distance);
            }
        }
    }

    /// <summary>
    /// An ingredient (a copy of one the dish names, known by its icon) was found in a run. Finding
    /// the last one of today's dish completes today's challenge and gives today's reward.
    /// </summary>
    public void CollectIngredient(Ingredient ingredient)
    {
        if (m_currentFood == null || GameState.HasKey(TodayKey))
            return;

        bool complete = true;
        bool found = false;
        foreach (Food.IngredientSlot slot in m_currentFood.Slots)
        {
            if (!found && !slot.collected && slot.ingredient.icon == ingredient.icon)
            {
                slot.collected = true;
                found = true;
            }
            complete &= slot.collected;
        }

        if (found && complete)
        {
            int dayCounter = DayCounter;
            GameState.SetInt(dayCounterKey, dayCounter);
            GameState.SetInt(lastDayKey, Today);
            GameState.SetString(TodayKey, "done");
            if (items.Length > 0)
                items[dayCounter].Activate();
            GameState.Save();
        }
    }
}
