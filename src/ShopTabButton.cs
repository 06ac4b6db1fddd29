using UnityEngine;

/// <summary>
/// A shop tab listing some item set categories; a click makes it ShopMenu's active tab.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class ShopTabButton : MonoBehaviour
{
    [SerializeField] private string[] m_categories;
    [SerializeField] private ShopMenu m_shopMenu;

    // Shown while this tab is the active one.
    [SerializeField] private GameObject m_activeMark;

    private bool m_active = false;
    private bool m_disabled = false;

    public string[] Categories { get { return m_categories; } }

    public bool Active
    {
        get { return m_active; }
        set
        {
            m_active = value;
            m_activeMark.SetActive(value);
        }
    }

    public bool Disabled
    {
        get { return m_disabled; }
        set
        {
            m_disabled = value;
            GetComponent<UIButton>().isEnabled = !value;
        }
    }

    void OnClick()
    {
        if (!m_disabled)
            m_shopMenu.SetActiveTab(this);
    }
}
