using UnityEngine;

/// <summary>
/// A slope picker button: the slope's icon, a lock while it is locked and a mark while it is the
/// chosen one. A click reports the slope through OnItemSelected.
/// </summary>
public class StartingSlopeButton : MonoBehaviour
{
    [SerializeField] private UITexture m_icon;
    [SerializeField] private GameObject m_lock;
    [SerializeField] private GameObject m_selectedMark;

    private Slope m_startingSlope;

    public System.Action<Item> OnItemSelected;

    public Slope StartingSlope
    {
        get { return m_startingSlope; }
        set
        {
            m_startingSlope = value;
            name = value.name;
            m_icon.mainTexture = AssetManager.LoadAsset<Texture>(value.iconTextureName);
            Refresh();
        }
    }

    public void Refresh()
    {
        m_lock.SetActive(!m_startingSlope.Unlocked);
        m_selectedMark.SetActive(ItemManager.Instance.GetItemSetForItem(m_startingSlope).CurrentItem == m_startingSlope);
    }

    void OnClick()
    {
        if (OnItemSelected != null)
            OnItemSelected(m_startingSlope);
    }
}
