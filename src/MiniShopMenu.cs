/*
 * Shop variant that confirms a single item purchase in a two-button dialog. While the dialog is
 * up, the shop's own transition and the back button are hidden. They come back when the dialog is
 * cancelled, or when the item detail reports a purchase response through the one-shot
 * OnPurchaseResponseComplete subscription.
 */
using UnityEngine;



public class MiniShopMenu : ShopMenu
{
    [SerializeField] private Transition m_transition;
    [SerializeField] private Transition m_backButtonTransition;

    public UILabel DescriptionText {
        get { return m_descriptionText; }
        set { m_descriptionText = value; }
    }

    [SerializeField] private UILabel m_descriptionText;

    public void OnItemPressed( MiniShopItem miniShopItem )
	{
        MenuManager menuManager = MenuManager.Instance;
        Locale locale = LocaleManager.Instance.locale;
		
		Dialogue dialogue = TransformUtils.Instantiate(
			menuManager.DefaultTwoButtonDialogue,
			menuManager.DialogueRoot,
			TransformUtils.LocalSpaceMode.Ignore);
		
		dialogue.name = "MiniShopPurchaseConfirm";
		dialogue.transform.localScale = Vector3.one;
		
		Item item = miniShopItem.Item;
		
		string costString = "";
		
		if (item is Item_Product)
		{
			costString = StoreManager.Instance.GetProductFormattedCost(item as Item_Product);
		}
		else
		{
			// Non-product items show the numeric cost with group separators and no decimals, e.g.
			// 1500 as 1,500 under an English culture, followed by the localized currency name.
			costString = item.CurrentCostInfo.cost.ToString("N0") + " " + locale.Localise(CurrencyHelper.GetLanguageKey(item.CurrentCostInfo.currency, item.CurrentCostInfo.cost));
		}
		
		string content = string.Format( 
							locale.Localise("GUI_PURCHASE_CONFIRMATION"),
							locale.Localise(item.displayName),
							costString );
		
		m_itemDetail.ShopItem = miniShopItem;
		// Subscribes on every press; a cancel, a refused dialog or a completed purchase
		// unsubscribes, so the callback runs once.
		m_itemDetail.OnPurchaseResponseComplete+=OnPurchaseResponseComplete;
        
		dialogue.Setup( 
				locale.Localise("GUI_PURCHASE_WARNING"),
				content, 
				locale.Localise("GUI_OK"),
				() => { 
					// OK hands the purchase to the item detail, passing OnPushDialogue so any
					// dialog it raises replaces the top of the stack, then destroys this
					// confirmation.
					m_itemDetail.OnClickInternal(OnPushDialogue);
					Destroy(dialogue.gameObject);
				},
				locale.Localise("GUI_CANCEL"),
				OnCloseDialogue
			);
		
		if (!menuManager.Push(dialogue))
		{
			Destroy(dialogue.gameObject);
			// Nothing was shown, so the shop and back button stay as they are.
			m_itemDetail.OnPurchaseResponseComplete-=OnPurchaseResponseComplete;
			return;
		}

		m_transition.SetAutoHide();
        m_backButtonTransition.SetAutoHide();

		
	}
	
	public bool OnPushDialogue( Dialogue d )
	{
		MenuManager menuManager = MenuManager.Instance;	
		// Pops the current top and pushes d in one call, returning whether MenuManager accepted
		// it.
		return menuManager.PopAndPush(d);
	}
	
	public void OnCloseDialogue()
	{
		// Unsubscribes before popping so that a later purchase response does not run the restore a
		// second time.
		m_itemDetail.OnPurchaseResponseComplete-=OnPurchaseResponseComplete;

        m_backButtonTransition.SetAutoShow();
		m_transition.SetAutoShow();
        
		MenuManager.Instance.PopDialogue();
		
	}
    
	private void OnPurchaseResponseComplete(bool success)
	{
		m_itemDetail.OnPurchaseResponseComplete-=OnPurchaseResponseComplete;
		
		m_backButtonTransition.SetAutoShow();
		m_transition.SetAutoShow();
	}
}
