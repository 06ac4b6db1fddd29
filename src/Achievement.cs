using UnityEngine;

/// <summary>
/// A mission. Its GameObject name is its id; once complete it stays complete (kept in GameState).
/// While enabled (the active missions during a run) it watches its goal and completes once it is
/// met in the run being played.
/// </summary>
public class Achievement : MonoBehaviour
{
    public enum Goal
    {
        Distance,           // ski target units in one run
        Score,              // score target points in one run
        Coins,              // collect target coins in one run
        UseConsumable       // use the consumable named consumable
    }

    public string description;      // locale key of what the mission asks
    public Goal goal;
    public float target;
    public string consumable;

    private string SaveKey { get { return "achievement_" + name; } }

    public bool IsComplete
    {
        get { return GameState.GetInt(SaveKey) == 1; }
    }

    public void Complete()
    {
        if (IsComplete)
            return;

        GameState.SetInt(SaveKey, 1);
        Debug.Log("Mission complete: " + name);
    }

    void Update()
    {
        SkiGameManager game = SkiGameManager.Instance;
        if (!game.Playing)
            return;

        if ((goal == Goal.Distance && game.CurrentDistance >= target) ||
            (goal == Goal.Score && game.CurrentScore >= target) ||
            (goal == Goal.Coins && game.SessionCoinCount >= target) ||
            (goal == Goal.UseConsumable && Consumable.IsRunning(consumable)))
        {
            Complete();
        }
    }
}
