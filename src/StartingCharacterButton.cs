using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character picker button. A click chooses its character when it is unlocked, then reports it
/// through OnItemSelected.
/// </summary>
public class StartingCharacterButton : MonoBehaviour
{
    /// <summary>
    /// Every character button that exists.
    /// </summary>
    public static List<StartingCharacterButton> characterButtons = new List<StartingCharacterButton>();

    [SerializeField] private Item m_item;
    [SerializeField] private GameObject m_lock;
    [SerializeField] private GameObject m_selectedMark;

    private bool m_started = false;

    public System.Action<Item> OnItemSelected;

    void Awake()
    {
        characterButtons.Add(this);
    }

    void OnDestroy()
    {
        characterButtons.Remove(this);
    }

    void Start()
    {
        m_started = true;
        Refresh();
    }

    // Before Start the item manager may not exist yet.
    void OnEnable()
    {
        if (m_started)
            Refresh();
    }

    void OnClick()
    {
        if (m_item.Unlocked)
        {
            ItemManager.Instance.GetItemSetForItem(m_item).SelectItem(m_item, true);
            foreach (StartingCharacterButton button in characterButtons)
                button.Refresh();
        }

        if (OnItemSelected != null)
            OnItemSelected(m_item);
    }

    private void Refresh()
    {
        m_lock.SetActive(!m_item.Unlocked);
        m_selectedMark.SetActive(ItemManager.Instance.GetItemSetForItem(m_item).CurrentItem == m_item);
    }
}
