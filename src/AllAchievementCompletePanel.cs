using UnityEngine;

/// <summary>
/// The celebration shown over the mission summary when every active mission is complete. The back
/// key closes it first.
/// </summary>
public class AllAchievementCompletePanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the panel if it is showing; returns whether it did.
    /// </summary>
    public bool OnBack()
    {
        if (!gameObject.activeSelf)
            return false;

        Hide();
        return true;
    }
}
