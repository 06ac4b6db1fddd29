// Stand-in for GoKit's option enums: only the values the game uses, plus each enum's default.
public enum GoEaseType
{
    Linear,
    ExpoOut,
    // Out to the end value and back to the start: the tween ends where it began.
    PunchIn
}

public enum GoUpdateType
{
    // Scaled frame time (Time.deltaTime).
    Update,
    // Unscaled frame time, so tweens run while the game is paused.
    TimeScaleIndependentUpdate
}

public enum GoShakeType
{
    // Shakes the rotation.
    Eulers
}
