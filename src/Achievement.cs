using UnityEngine;

/// <summary>
/// A mission. Its GameObject name is its id; once complete it stays complete (kept in GameState).
/// </summary>
public class Achievement : MonoBehaviour
{
    public string description;      // locale key of what the mission asks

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
}
