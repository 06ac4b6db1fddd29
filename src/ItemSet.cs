using UnityEngine;

/// <summary>
/// A named group of items (a shop category) of which one at a time is selected. The selected
/// item's prefab is copied and enabled as ItemInstance, which is how the selection takes effect;
/// the copy is destroyed when another item is selected.
/// </summary>
[System.Serializable]
public class ItemSet
{
    public string name;
    public Item[] items;
    public int defaultIndex;

    private int m_currentIndex = -1;
    private Item m_itemInstance;

    public int CurrentIndex
    {
        get { return m_currentIndex; }
    }

    public Item CurrentItem
    {
        get { return (m_currentIndex >= 0 && m_currentIndex < items.Length) ? items[m_currentIndex] : null; }
    }

    public Item ItemInstance
    {
        get { return m_itemInstance; }
    }

    /// <summary>
    /// GameState key of the saved selection.
    /// </summary>
    public string SaveKey
    {
        get { return "ItemSet_" + name; }
    }

    public void SelectItem(Item item)
    {
        SelectItem(item, true);
    }

    public void SelectItem(Item item, bool save)
    {
        SelectItem(System.Array.IndexOf(items, item), save);
    }

    /// <summary>
    /// Index -1 selects nothing. save keeps the index in GameState for ItemManager.Load. A set of
    /// things bought rather than worn (no default: boosts, upgrades, packs, gifts) keeps no
    /// selection, so the shop's selecting a purchase there to keep does nothing; a selection for
    /// the moment (the second chance's jetpack, unsaved) goes ahead.
    /// </summary>
    public void SelectItem(int index, bool save)
    {
        if (save && defaultIndex < 0)
            return;

        // The old copy is switched off at once, so its OnDisable undoes it before the new one is
        // enabled (Destroy itself only happens at the end of the frame).
        if (m_itemInstance)
        {
            m_itemInstance.gameObject.SetActive(false);
            Object.Destroy(m_itemInstance.gameObject);
        }
        m_itemInstance = null;

        m_currentIndex = index;

        Item item = CurrentItem;
        if (item)
        {
            GameObject copy = Object.Instantiate(item.gameObject) as GameObject;
            copy.name = item.name;
            copy.SetActive(true);
            m_itemInstance = copy.GetComponent(item.GetType()) as Item;
        }

        if (save)
            GameState.SetInt(SaveKey, index);

        ItemManager.SendItemSelected(item);
    }
}
