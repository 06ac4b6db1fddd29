using UnityEngine;

/// <summary>
/// A starting-skier picker button: the skier's icon, a lock while it is locked and a mark while it
/// is the chosen one. A click reports the skier through OnItemSelected.
/// </summary>
public class StartingSkierButton : MonoBehaviour
{
    [SerializeField] private UITexture m_icon;
    [SerializeField] private GameObject m_lock;
    [SerializeField] private GameObject m_selectedMark;

    private StartingSkier m_startingSkier;

    public System.Action<Item> OnItemSelected;

    public StartingSkier StartingSkier
    {
        get { return m_startingSkier; }
        set
        {
            m_startingSkier = value;
            name = value.name;
            m_icon.mainTexture = AssetManager.LoadAsset<Texture>(value.IconTextureNameSmall);
            Refresh();
        }
    }

    public void Refresh()
    {
        m_lock.SetActive(!m_startingSkier.Unlocked);
        m_selectedMark.SetActive(ItemManager.Instance.GetItemSetForItem(m_startingSkier).CurrentItem == m_startingSkier);
    }

    void OnClick()
    {
        if (OnItemSelected != null)
            OnItemSelected(m_startingSkier);
    }
}
