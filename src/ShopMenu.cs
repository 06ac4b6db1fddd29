/*
 * Drives the tabbed shop: a tab selects the categories shown in m_itemList, and the centred list
 * item feeds m_itemDetail. m_itemStack keeps a history of items. PushItem either records the
 * viewed item before jumping to another or queues the item for the next open; OnOpen and OnBack
 * pop from it, and OnClose clears it. GoToItem finds a tab listing the item's set and activates it
 * centred on that item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShopMenu : Menu
{
	[SerializeField]
	private ShopTabButton[] m_tabs;
	
	[SerializeField]
	private ShopTabButton m_defaultTab;
	
	[SerializeField]
	protected ShopItemList m_itemList;
	
	[SerializeField]
	protected ShopItemDetail m_itemDetail;
	
	[SerializeField]
	private MenuBackButton m_backButton;
	
	[SerializeField]
	private Sound[] m_openSounds;

    [SerializeField]
    private Collider[] m_blockButtons;
	
	private ShopTabButton m_active;
	
	private string m_locale;

    private Stack<Item> m_itemStack = new Stack<Item>();
	
	/// <summary>
	/// With clearStack the history is dropped and the viewed item is not recorded. While open, the
	/// viewed item is pushed only if it differs from the target, so re-selecting the same item adds
	/// no entry.
	/// </summary>
	public void PushItem(Item item, bool clearStack = false)
	{
		if (clearStack)
		{
			m_itemStack.Clear();
		}
		
		if(Open)
		{
			ShopItem currentDetailShopItem = m_itemDetail.ShopItem;
				
			if(!clearStack && currentDetailShopItem && currentDetailShopItem.Item != item)
			{
				m_itemStack.Push(currentDetailShopItem.Item);
			}
			GoToItem(item);
		}
		else
		{
			m_itemStack.Push(item);
		}
	}
	
	public void SetActiveTab(ShopTabButton active, Item activeItem = null)
	{
        Locale locale = LocaleManager.Instance.locale;

		// Rebuilds only when the tab, the locale name or the requested centred item changes. For
		// example, reopening the same tab in the same locale with no item does nothing.
		if(m_active != active || m_locale != locale.name || activeItem != null && (!m_itemList.CentredItem || m_itemList.CentredItem.Item != activeItem) ) 
		{
            m_active = active;
			m_locale = locale.name;
			for (int i = 0; i < m_tabs.Length; ++i)
			{
				m_tabs[i].Active = m_tabs[i] == m_active;
			}
			
			SetActiveCategories(active.Categories, activeItem);
			
		}

    }
	
	public void SetActiveCategories(string[] categories, Item activeItem = null)
	{
		m_itemList.SetCatagories(categories, activeItem);
	}
	
	public override void OnOpen()
	{
		DailyHintManager.Instance.FinishShowPosition(DailyHint.DailyHintPosition.DailyHint_Shop);
		base.OnOpen();
		Invoke("PlayCustomOpenSound", 1.5f);
		
		bool refresh = false;
		
		// A queued item takes priority over restoring the last tab; GoToItem already sets up the
		// view, so Refresh is skipped.
		if(m_itemStack.Count != 0)
		{
			refresh = true;
			GoToItem(m_itemStack.Pop());
		}
        else if (m_active == null)
        {
            if (m_defaultTab != null)
            {
                SetActiveTab(m_defaultTab);
            }
        }
        else
        {
            SetActiveTab(m_active);
        }
		
		if(!refresh)
		{
			Refresh();
		}
		UpdateOtherItem();
	}
	
	public override void OnClose()
	{
		base.OnClose();
		CancelInvoke("PlayCustomOpenSound");

        m_itemStack.Clear();
	}
	
	public override bool OnBack()
	{
    	if((SkiGameManager.Instance.achievementSummaryMenu as AchievementSummaryMenu).achievementSummaryPanel.allAchievementComplete.OnBack())
    	{
    		return true;
    	}
		// Back presses are consumed in order: achievement popup, item detail, a blocked back
		// button, item history, and only then the base menu.
		if(m_itemDetail.Back())
		{
			return true;
		}
		
		if(!m_backButton.collider.enabled)
		{
			return true;	
		}
		
		if(m_itemStack.Count != 0)
		{
			GoToItem(m_itemStack.Pop());
			return true;
		}
		
		return base.OnBack();
	}
	
	public void OnFocusedChanged(ShopItem shopItem)
	{
		m_itemDetail.ShopItem = shopItem;
	}
	
	private void GoToItem(Item item)
	{
		ItemManager itemManager = ItemManager.Instance;
		
		if(itemManager)
		{
			ItemSet categoryForItem = itemManager.GetItemSetForItem(item);
			
			if(categoryForItem != null)
			{
				ShopTabButton activeTab = null;
				
				foreach(ShopTabButton tab in m_tabs)
				{
					// The break leaves only this inner loop, so when several tabs list the set,
					// the last one wins.
					foreach(string category in tab.Categories)
					{
						if(category == categoryForItem.name)
						{
                            activeTab = tab;
                            
                            break;
						}
					}
				}
				
				if(activeTab != null)
                {
                    SetActiveTab(activeTab, item);
				}
			}
		}
	}
	/// <summary>
	/// Passing true disables the tabs, the extra buttons, the back button and list input; false
	/// re-enables them.
	/// </summary>
	public void BlockInput(bool tf)
	{
		foreach(ShopTabButton tab in m_tabs)
		{
			tab.Disabled  = tf;
		}

        foreach (Collider button in m_blockButtons)
        {
            button.enabled = !tf;
        }

		m_backButton.GetComponent<UIButton>().isEnabled = !tf;
        m_backButton.collider.enabled = !tf;

		m_itemList.BlockInput(tf);
	}
	
	public void Refresh()
	{		
		// Prefers the centred list item and falls back to the current detail item; with neither,
		// nothing changes.
		if(m_itemList.CentredItem != null)
		{
			OnFocusedChanged(m_itemList.CentredItem);
		}
		else if(m_itemDetail.ShopItem != null)
		{
			OnFocusedChanged(m_itemDetail.ShopItem);
		}
	}

	private void PlayCustomOpenSound()
	{
		if(m_openSounds.Length > 0)
		{
			SoundManager.Instance.PlayRandomSound(m_openSounds);
		}
	}

    public void UpdateOtherItem()
    {
        m_itemList.UpdateOtherItem();
    }
}
