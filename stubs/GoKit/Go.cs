// Stand-in for GoKit's Go: starts and stops tweens. The tweens run on a runner object made on first
// use, which advances them once a frame.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
    public static GoEaseType defaultEaseType = GoEaseType.Linear;
    public static GoUpdateType defaultUpdateType = GoUpdateType.Update;

    static GoRunner s_runner;

    // Tweens target toward the config's values over duration seconds, starting now.
    public static GoTween to(Transform target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    // Stops every running tween (or chain holding a tween) of target where it stands.
    public static void killAllTweensWithTarget(Transform target)
    {
        if (s_runner != null)
        {
            s_runner.m_tweens.RemoveAll(t => t.hasTarget(target));
        }
    }

    internal static void addTween(AbstractGoTween tween)
    {
        if (s_runner == null)
        {
            GameObject go = new GameObject("GoKit");
            Object.DontDestroyOnLoad(go);
            s_runner = go.AddComponent<GoRunner>();
        }
        s_runner.m_tweens.Add(tween);
    }
}

// Advances the running tweens each frame and drops the finished ones.
class GoRunner : MonoBehaviour
{
    internal readonly List<AbstractGoTween> m_tweens = new List<AbstractGoTween>();

    void Update()
    {
        foreach (AbstractGoTween tween in m_tweens.ToArray())
        {
            float delta = (tween.updateType == GoUpdateType.TimeScaleIndependentUpdate) ? Time.unscaledDeltaTime : Time.deltaTime;
            if (tween.update(delta))
            {
                m_tweens.Remove(tween);
            }
        }
    }
}
