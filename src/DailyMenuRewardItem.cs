using UnityEngine;

/// <summary>
/// One day's reward in the daily challenge menu: the day number, the reward's icon, and marks for
/// the reward on offer now and for rewards already won.
/// </summary>
public class DailyMenuRewardItem : MonoBehaviour
{
    [SerializeField] private UILabel m_dayLabel;
    [SerializeField] private UITexture m_icon;
    [SerializeField] private GameObject m_selectedMark;
    [SerializeField] private GameObject m_achievedMark;

    public void SetItem(Item item, int day, bool isSelected, bool isAchieved)
    {
        m_dayLabel.text = day.ToString();
        m_icon.mainTexture = AssetManager.LoadAsset<Texture>(item.iconTextureName);
        m_selectedMark.SetActive(isSelected);
        m_achievedMark.SetActive(isAchieved);
    }
}
