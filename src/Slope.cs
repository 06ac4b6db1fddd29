using UnityEngine;

/// <summary>
/// A slope to ski down. The selected slope's instance is Slope.Instance; enabling it raises
/// OnSlopeEnabled.
/// </summary>
public class Slope : Item
{
    public static Slope Instance;
    public static System.Action OnSlopeEnabled;

    public string leaderboardId;
    public Vector3 startPositionOffset;
    public Vector3 sleepingEffectOffset;
    public Color highlightColor = Color.white;

    /// <summary>
    /// The starting skier selected for the run.
    /// </summary>
    public StartingSkier GetStartingSkier()
    {
        return StartingSkier.Instance;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Instance = this;
        if (OnSlopeEnabled != null)
            OnSlopeEnabled();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (Instance == this)
            Instance = null;
    }
}
