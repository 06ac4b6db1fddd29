/*
 * Shows one promoted shop item. Start renames some children of noPublic to item names and indexes
 * every child by name in showBodyObj. Each SetPushMenu overload then hides all those bodies, picks
 * an item, reveals the body whose name matches it, sets the price label and pushes this menu. The
 * item is a random locked pick over usable slope and giftbag items, the caller's item, or a name
 * lookup. m_pushType decides, through SetButtonActive and OnBack, which button shows and where
 * back leads, while ShowBeforeMainMenu comes from a saved first-launch key.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushMenu : Menu
{
	public UILabel showShopLabel;
	public Dictionary<string,GameObject> showBodyObj;
	public UIButton buyButton;
	public Transform noPublic;
	public UISprite sprite;
	public UILabel productPrice;
	private bool m_needShowBeforeMain;

	public Transition backButtonTransition;
	public Transition continueButtonTransition;

	public PushType m_pushType;

	public bool ShowBeforeMainMenu{
		get{
			return m_needShowBeforeMain;
		}
		set{
			m_needShowBeforeMain = value;
		}
	}
	public Item item;
	private List<Item> itemList = new List<Item>();
	public  void Start(){
		showBodyObj = new Dictionary<string, GameObject> ();
		for(int i =0; i<noPublic.childCount;i++){
			noPublic.GetChild(i).gameObject.SetActive(false);
			// Renaming before the Add below stores these children under the item names that
			// SetPushMenu looks up; for example, the child matched here is stored under
			// Slope_IceKingdom.
			if(noPublic.GetChild(i).name == "Product_Slope_Combination_IcekingdomPack"){
				noPublic.GetChild(i).name = "Slope_IceKingdom";
			}
			if(noPublic.GetChild(i).name == "Product_Slope_Combination_mysterymountains"){
				noPublic.GetChild(i).name = "Slope_MysteryMountain";
			}
			if(noPublic.GetChild(i).name == "Product_Slope_Combination_firekingdom"){
				noPublic.GetChild(i).name = "Slope_FireKingdom";
			}
			if(noPublic.GetChild(i).name == "Product_Slope_Combination_ungeon"){
				noPublic.GetChild(i).name = "Slope_Dungeon";
			}
			// Dictionary.Add throws when a key already exists, so child names must be unique once
			// the renames are applied.
			showBodyObj.Add(noPublic.GetChild(i).name,noPublic.GetChild(i).gameObject);
		}
		EventDelegate.Add(buyButton.onClick,OnClick);
		InitFirstLauchPush();
    }

    public void SetPushMenu()
    {  
    	Locale locale = LocaleManager.Instance.locale;
    	MainMenu.m_isFirstClickMapGift = true;
    	// Every body is hidden first so that only the chosen item's body is visible afterwards.
    	for(int i =0; i<noPublic.childCount;i++){
			noPublic.GetChild(i).gameObject.SetActive(false);
		}
    	// itemList is rebuilt on each call because GetPushItem removes rejected entries from it.
    	itemList = new List<Item>();
    	ItemSet itemSet = ItemManager.Instance.GetItemSet("slope");
    	ItemSet itemSet2 = ItemManager.Instance.GetItemSet("giftbag");
    	for(int i =0; i<itemSet.items.Length;i++){
    		if(itemSet.items[i].IsPlatformCanUse())
    		itemList.Add(itemSet.items[i]);
    	}
    	for(int i =0; i<itemSet2.items.Length;i++){
    		if(itemSet2.items[i].IsPlatformCanUse())
    		itemList.Add(itemSet2.items[i]);
    	}
    	// A random pick that skips unlocked items and items without a body; when none qualify it
    	// is null and the main menu is shown instead.
    	item = GetPushItem();
    	if(item == null)
    	{
    		MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    		return;
    	}
    	// The price argument depends on the item name: 6 for the slope items, 12 for the gift
    	// packs and 0.1 for Product_GiftOnePack. Any other name leaves productPrice with its
    	// previous text.
    	if(item.name == "Slope_IceKingdom")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item.name == "Slope_MysteryMountain")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item.name == "Slope_FireKingdom")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item.name == "Slope_Dungeon")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item.name == "Product_GiftMapPack")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    	else if(item.name == "Product_GiftMapPack2")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    	else if(item.name == "Product_GiftBimoPack")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    	else if(item.name == "Product_GiftCoinDoublePack")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    	else if(item.name == "Product_GiftOnePack")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 0.1);
    	}
    	// Before the main menu on an idle game the buttons are set directly to continue-only,
    	// whatever m_pushType is; otherwise SetButtonActive applies the m_pushType layout.
    	if(ShowBeforeMainMenu && (SkiGameManager.Instance.CurrentState == SkiGameManager.State.Idle))
    	{
    		if( item == null)
    		{
    			MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    			return;
    		}
    		continueButtonTransition.SetAutoShow();
    		backButtonTransition.SetAutoHide();
    		continueButtonTransition.gameObject.SetActive(true);
    		backButtonTransition.gameObject.SetActive(false);
    		// GetPushItem returns only items whose name is a key of showBodyObj, so this lookup
    		// finds a body.
    		showBodyObj[item.name].SetActive(true);
    		MenuManager.Instance.Push(this);
    	}
    	else
    	{
    		if( item == null)
    		{
    			SkiGameManager.Instance.Finish();
    			return;
    		}
    		showBodyObj[item.name].SetActive(true);
    		MenuManager.Instance.Push(this);
    		SetButtonActive();

    	}
    	Debug.Log("vvvvvvvvvvv1" + item.name);
    		
    }

    /// <summary>
    /// Shows a caller-chosen item without checking Unlocked or whether a body exists, so item1.name
    /// must be a key of showBodyObj or the indexer throws.
    /// </summary>
    public void SetPushMenu(Item item1)
    {
    	Locale locale = LocaleManager.Instance.locale;
    	MainMenu.m_isFirstClickMapGift = true;
    	for(int i =0; i<noPublic.childCount;i++){
			noPublic.GetChild(i).gameObject.SetActive(false);
		}
		itemList = new List<Item>();
    	ItemSet itemSet = ItemManager.Instance.GetItemSet("slope");
    	ItemSet itemSet2 = ItemManager.Instance.GetItemSet("coinpack");
    	item = item1;
    	for(int i =0; i<itemSet.items.Length;i++){
    		if(itemSet.items[i].IsPlatformCanUse())
    		itemList.Add(itemSet.items[i]);
    	}
    	for(int i =0; i<itemSet2.items.Length;i++){
    		if(itemSet2.items[i].IsPlatformCanUse())
    		itemList.Add(itemSet2.items[i]);
    	}
    	// A null item ends the run through SkiGameManager.Finish instead of showing the menu.
    	if(item == null)
    	{
    		SkiGameManager.Instance.Finish();
    		return;
    	}
    	SetButtonActive();
		showBodyObj[item.name].SetActive(true);
		MenuManager.Instance.Push(this);
		Debug.Log("vvvvvvvvvvv2" + item1.name);
    	// Only the four slope names set a price here; any other item keeps the previous
    	// productPrice text.
    	if(item1.name == "Slope_IceKingdom")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item1.name == "Slope_MysteryMountain")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item1.name == "Slope_FireKingdom")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    	else if(item1.name == "Slope_Dungeon")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 6);
    	}
    }

    /// <summary>
    /// Looks up the item by exact name among all slope and giftbag items, including unlocked ones
    /// and ones not usable on this platform.
    /// </summary>
    public void SetPushMenu(string itemName)
    {
    	Locale locale = LocaleManager.Instance.locale;
    	MainMenu.m_isFirstClickMapGift = true;
    	for(int i =0; i<noPublic.childCount;i++){
			noPublic.GetChild(i).gameObject.SetActive(false);
		}
		item = GetPushItem(itemName);
    	if(item == null)
    	{
    		SkiGameManager.Instance.Finish();
    	}
    	else
    	{
			showBodyObj[item.name].SetActive(true);
			MenuManager.Instance.Push(this);
		}
		Debug.Log("vvvvvvvvvvv3" + itemName);
    	// Only the two gift map pack names set a price (12); other names keep the previous text.
    	if(itemName == "Product_GiftMapPack")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    	else if(itemName == "Product_GiftMapPack2")
    	{
    		productPrice.text = string.Format(locale.Localise("PUSH_STORE_PRICE1"), 12);
    	}
    }


    /// <summary>
    /// Applies no platform, unlock or body filter, and applies the m_pushType button layout as a
    /// side effect. List.Find returns null when no name matches.
    /// </summary>
    private Item GetPushItem(string itemName)
	{ 
		List<Item> list = new List<Item> ();
		ItemSet itemSet = ItemManager.Instance.GetItemSet("slope");
		ItemSet itemSet2 = ItemManager.Instance.GetItemSet("giftbag");
		for(int i =0; i<itemSet.items.Length;i++){
			list.Add(itemSet.items[i]);
		}
		for(int i =0; i<itemSet2.items.Length;i++){
			list.Add(itemSet2.items[i]);

		}
		SetButtonActive();
		return list.Find (r => r.name == itemName);
	}


	private Item GetChanageItem(string itemName)
	{ 
		List<Item> list = new List<Item> ();
		ItemSet itemSet2 = ItemManager.Instance.GetItemSet("giftbag");
		for(int i =0; i<itemSet2.items.Length;i++){
			list.Add(itemSet2.items[i]);
		}
		return list.Find (r => r.name == itemName);
	}

    /// <summary>
    /// Picks a random index and returns that item if it is still locked and has a body; otherwise
    /// it removes the item and picks again. Example: with three items where the first pick is
    /// unlocked, that item is removed and the next pick is over two. Each rejection shrinks
    /// itemList, so recursion ends within Count levels and returns null once the list is empty.
    /// </summary>
    private Item GetPushItem()
	{ 
		if(itemList.Count == 0)
			return null;
		// Random.Range with int arguments excludes the upper bound, so rand is always a valid
		// index.
		int rand = Random.Range(0,itemList.Count);
		if(!itemList[rand].Unlocked && showBodyObj.ContainsKey(itemList[rand].name) )
			return itemList[rand];
		itemList.Remove(itemList[rand]);
		return GetPushItem();
	}
   	
    /// <summary>
    /// With ShowBeforeMainMenu set, continue goes to the main menu and clears the flag, so later
    /// presses follow the game state instead. Idle opens the slope change menu and saves
    /// ShouldBackToMainMenu; FinishedShop ends the run; other states do nothing.
    /// </summary>
    public void OnContinuePress()
    {
    	if(ShowBeforeMainMenu)
    	{
    		MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    		ShowBeforeMainMenu = false;
    		return;
    	}
    	if(SkiGameManager.Instance.CurrentState == SkiGameManager.State.Idle)
    	{
    		MainMenu.m_isFirstClickMapGift = true;
    		MenuManager.Instance.GetMainMenu().ToggleChangeSlopeMenu();
			GameState.SetString("ShouldBackToMainMenu","true");
            GameState.Save();
    	}
    	else if(SkiGameManager.Instance.CurrentState == SkiGameManager.State.FinishedShop)
    	{
	    	SkiGameManager.Instance.Finish();
    	}
    }
    private void OnClick()
    {
    	// BuyItem runs only when ShowPurchaseDialog returns true; the navigation below runs
    	// whatever the purchase outcome.
    	if(PurchaseDialogManager.Instance.ShowPurchaseDialog(item, OnResult))
        {
            ItemManager.Instance.BuyItem(item);
        }
    	if(SkiGameManager.Instance.CurrentState == SkiGameManager.State.Idle)
    	{
    		if(ShowBeforeMainMenu)
    		{
    			MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    			ShowBeforeMainMenu = false;
    			return;
    		}
	    	MenuManager.Instance.GetMainMenu().ToggleChangeSlopeMenu();
            MenuManager.Instance.PopMenu();
    	}
    	else
    	{
	    	// Any state other than Idle ends the run straight after the purchase request.
	    	SkiGameManager.Instance.Finish();

    	}
    }

    /// <summary>
    /// On the first launch (key absent) the key is stored and the flag stays false; on every later
    /// launch it is set true so the push can appear before the main menu.
    /// </summary>
    private void InitFirstLauchPush()
    {
    	ShowBeforeMainMenu = false;
		if (!PlayerPrefs.HasKey("First_Lauch_Valdedor"))
		{
			ShowBeforeMainMenu = false;
			PlayerPrefs.SetInt("First_Lauch_Valdedor",1);    
		}
		else
		{
			ShowBeforeMainMenu = true;
		}
    }
    /// <summary>
    /// The success flag is not read; the route depends only on m_pushType. After a run there is
    /// none: OnClick has finished the run already.
    /// </summary>
    void OnResult(bool success)
    {
    	switch(m_pushType)
    	{
    		case PushType.buyMap:
    			MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    			break;
    		case PushType.first:
    			MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    			break;
    	}
    }

    private void SetButtonActive()
    {
    	// first and finishShop show only continue, buyMap shows only back; other PushType values
    	// leave both buttons as they were.
    	switch(m_pushType)
    	{
    		case PushType.first:
    			backButtonTransition.gameObject.SetActive(false);
    			backButtonTransition.SetAutoHide();
    			continueButtonTransition.gameObject.SetActive(true);
    			continueButtonTransition.SetAutoShow();
    			
    			break;
    		case PushType.finishShop:
    			backButtonTransition.gameObject.SetActive(false);
    			backButtonTransition.SetAutoHide();
    			continueButtonTransition.gameObject.SetActive(true);
    			continueButtonTransition.SetAutoShow();
    			break;
    		case PushType.buyMap:
    			backButtonTransition.gameObject.SetActive(true);
    			backButtonTransition.SetAutoShow();
    			continueButtonTransition.gameObject.SetActive(false);
    			continueButtonTransition.SetAutoHide();
    			break;
    	}
    }

    /// <summary>
    /// Always saves ShouldBackToMainMenu first. first goes to the main menu and returns true,
    /// buyMap defers to Menu.OnBack, and any other type returns false without navigating.
    /// </summary>
    public override bool OnBack()
    {
    	GameState.SetString("ShouldBackToMainMenu","true");
    	GameState.Save();
    	if(m_pushType == PushType.first)
    	{
    		MenuManager.Instance.Push(MenuManager.Instance.GetMainMenu());
    		return true;
    	}
    	else if(m_pushType == PushType.buyMap)
    	{
    		return base.OnBack();
    	}
    	return false;
    }
}
