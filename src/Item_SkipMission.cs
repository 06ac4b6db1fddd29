/*
 * Shop item that completes the active mission at missionIndex. When the index is past the active
 * list, the Achievement property returns null, which makes the item invalid and switches its
 * description to the all-complete text. Otherwise the description inserts the mission's localised
 * description into either the valid or the invalid template. Unlocked always reads false.
 */
using UnityEngine;

public class Item_SkipMission : Item
{
    public int missionIndex;

    // Private 
    private Achievement Achievement
    {
        get 
        {
            // For example, with three active missions, index 3 gives null and index 2 returns the
            // third mission.
            if (AchievementManager.Instance.ActiveAchievements.Count <= missionIndex)
                return null;

            return AchievementManager.Instance.ActiveAchievements[missionIndex];
        }
    }

    //--------------------------------------------------------------------------------
    // Override from Item
    public override string LocalisedDescription
    {
        get
        {
            Locale _locale = LocaleManager.Instance.locale;
            
            // If no more missions, then inform
            if (this.Achievement != null)
            {
                if (IsValid)
                    return string.Format(_locale.GetLocalisedString(description), _locale.GetLocalisedString(Achievement.description));
                else
                    return string.Format(_locale.GetLocalisedString(invalidDescription), _locale.GetLocalisedString(Achievement.description));
            }

            return _locale.GetLocalisedString("GUI_ACHIEVMENTS_COMPLETE");
        }
    }

    //--------------------------------------------------------------------------------
    public override bool Unlocked
    {
        get { return false; }
        set { }
    }

    //--------------------------------------------------------------------------------
    public override bool IsValid
    {
        get
        {
            // The item is valid only while a mission exists at the index and is not yet complete.
            return this.Achievement != null && !this.Achievement.IsComplete;
        }
    }

    //--------------------------------------------------------------------------------
    public override void Activate()
    {
        base.Activate();

        Achievement _ach = this.Achievement;
        if (_ach != null)
        {
            // After completion, an analytics event is sent with the mission name, a value of 1 and
            // the current level cast to char.
            _ach.Complete();
            
            // Award call
            AnalyticsManager.Instance.SendEvent(_ach.name, 1, (char)LevelManager.Instance.CurrentLevel, "Shop", "MissionSkip");
        }
    }
}
