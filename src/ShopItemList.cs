using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of ShopItems, one per item of the chosen categories' item sets, that slides to keep the
/// focused entry in the centre. A click on an entry (through its UIButton) centres it, and ShopMenu
/// is told whenever the centred entry changes.
/// </summary>
public class ShopItemList : MonoBehaviour
{
    [SerializeField] private ShopItem m_itemPrefab;
    [SerializeField] private ShopMenu m_shopMenu;

    // Parent of the entries; it moves so the centred entry sits at its parent's origin.
    [SerializeField] private Transform m_grid;
    [SerializeField] private float m_spacing = 200f;

    // Built on Start, for a list that no menu fills (the boosts beside the mystery chest).
    [SerializeField] private string[] m_startCategories;

    private List<ShopItem> m_entries = new List<ShopItem>();
    private ShopItem m_centred;
    private bool m_blocked = false;

    public ShopItem CentredItem { get { return m_centred; } }

    void Start()
    {
        if (m_startCategories.Length > 0)
            SetCatagories(m_startCategories, null);
    }

    /// <summary>
    /// Rebuilds the list and centres on activeItem's entry, or on the first entry.
    /// </summary>
    public void SetCatagories(string[] categories, Item activeItem)
    {
        foreach (ShopItem entry in m_entries)
            Destroy(entry.gameObject);
        m_entries.Clear();
        m_centred = null;

        ShopItem activeEntry = null;
        foreach (string category in categories)
        {
            ItemSet itemSet = ItemManager.Instance.GetItemSet(category);
            for (int i = 0; i < itemSet.items.Length; i++)
            {
                ShopItem entry = TransformUtils.Instantiate(m_itemPrefab, m_grid);
                entry.name = itemSet.items[i].name;
                entry.transform.localPosition = Vector3.right * (m_entries.Count * m_spacing);
                entry.SetPlankVariation(m_entries.Count % 2 == 0);

                entry.ItemSet = itemSet;
                entry.SetIndex = i;
                entry.ShopMenu = m_shopMenu;
                entry.Item = itemSet.items[i];

                UIButton button = entry.GetComponent<UIButton>();
                if (button)
                    EventDelegate.Add(button.onClick, () => OnEntryClicked(entry));

                if (entry.Item == activeItem)
                    activeEntry = entry;

                m_entries.Add(entry);
            }
        }

        if (activeEntry == null && m_entries.Count > 0)
            activeEntry = m_entries[0];

        BlockInput(m_blocked);
        Centre(activeEntry);
    }

    private void OnEntryClicked(ShopItem entry)
    {
        if (!m_blocked)
            Centre(entry);
    }

    private void Centre(ShopItem entry)
    {
        if (entry == null)
            return;

        Vector3 position = m_grid.localPosition;
        position.x = -entry.transform.localPosition.x;
        m_grid.localPosition = position;

        if (entry == m_centred)
            return;

        if (m_centred)
            m_centred.PopScale(false);
        m_centred = entry;
        entry.PopScale(true);

        if (m_shopMenu)
            m_shopMenu.OnFocusedChanged(entry);
    }

    public void BlockInput(bool tf)
    {
        m_blocked = tf;

        foreach (ShopItem entry in m_entries)
        {
            UIButton button = entry.GetComponent<UIButton>();
            if (button)
                button.isEnabled = !tf;
        }
    }

    /// <summary>
    /// Redraws every entry, for prices and locks that a purchase or restore changed.
    /// </summary>
    public void UpdateOtherItem()
    {
        foreach (ShopItem entry in m_entries)
            entry.Item = entry.Item;
    }

    public void RefreshCountText()
    {
        foreach (ShopItem entry in m_entries)
            entry.refreshText();
    }
}
