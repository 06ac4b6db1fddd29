using UnityEngine;

/// <summary>
/// Game events for analytics. There is no analytics SDK in this build, so each event is logged.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Callers pass the level as an int or as a char cast from the current level.
    /// </summary>
    public void SendEvent(string name, int value = 0, int level = 0, string category = null, string metric = null, string label = null)
    {
        Debug.Log("Analytics event " + name + " value=" + value + " level=" + level +
                  " category=" + category + " metric=" + metric + " label=" + label);
    }
}
