/*
 * Each time the object is enabled, shows the daily marker object only when the daily mystery box
 * manager reports the box as ready.
 */
using UnityEngine;

public class DailyMysteryBoxButton : MonoBehaviour
{
    public GameObject daily;

    void Start()
    {
    }

    void OnEnable()
    {
        DailyMysteryBoxManager.BoxState dailyBoxState = DailyMysteryBoxManager.Instance.GetDailyBoxState();

        if (daily != null)
        {
            // Only Ready shows the marker, while Already, CheatReady and any other state hide it.
            // With no marker assigned, nothing is toggled.
            switch (dailyBoxState)
            {
                case DailyMysteryBoxManager.BoxState.Already:
                    daily.SetActive(false);
                    break;
                case DailyMysteryBoxManager.BoxState.Ready:
                    daily.SetActive(true);
                    break;
                case DailyMysteryBoxManager.BoxState.CheatReady:
                    daily.SetActive(false);
                    break;
                default:
                    daily.SetActive(false);
                    break;
            }
        }
    }
}
