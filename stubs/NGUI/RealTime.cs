// Stand-in for NGUI's RealTime: frame time that ignores Time.timeScale, so menus still animate while
// the game is paused.
using UnityEngine;

public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
