using UnityEngine;
using System.Collections;

public static class Utils
{
    /// <summary>
    /// Runs action after delay seconds of game time (on SkiGameManager, so a reset drops it).
    /// </summary>
    public static void Invoke(System.Action action, float delay)
    {
        SkiGameManager.Instance.StartCoroutine(InvokeAfter(action, delay));
    }

    static IEnumerator InvokeAfter(System.Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
