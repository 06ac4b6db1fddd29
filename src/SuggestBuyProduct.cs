/*
 * Shows "buy more" dialogs when a player lacks the currency an item costs, and routes the answers
 * to the purchase flow or back to the game. The shared instance is created on demand on its own
 * GameObject. For coin or gem items, the cheapest pack the platform can use is offered, and OK
 * hands it to the purchase dialog. For CharacterToken2 below 150, Go opens the shop on the first
 * single-use item. Cancel pops the dialog and, if the game was paused, restores sound settings and
 * returns to the pause menu.
 */
using System.Linq;
using UnityEngine;

public class SuggestBuyProduct :MonoBehaviour
{
	private static SuggestBuyProduct m_instance = null;
	public static SuggestBuyProduct Instance
	{
		get
		{
			// Unity's overloaded equality also treats a destroyed component as null, so a fresh
			// GameObject is made then too; a component added any other way is never registered
			// here.
			if (m_instance == null)
			{
				GameObject go = new GameObject();
				go.name = "_SuggestBuyProduct";
				go.AddComponent<SuggestBuyProduct>();
				m_instance = go.GetComponent<SuggestBuyProduct>();
			}
			return m_instance;
		}
	}
	
	public void CheckShowBuyDialogue(Item item, ShopMenu shopMenu,System.Action<bool> delega = null)
	{
		if(item.currency == Currency.Coin)
		{
			// The suggested pack is the cheapest one, not one that covers the shortfall.
			ItemSet coinItemSet = ItemManager.Instance.GetItemSet ("coinpack");
			Item_CurrencyPack cheapCoinItem = null;
			foreach (Item iter in coinItemSet.items) {
				if(iter is Item_CurrencyPack)
				{
					Item_CurrencyPack coinItem = iter as Item_CurrencyPack;
					if(coinItem.IsPlatformCanUse()){
						if(cheapCoinItem == null)
						{
							cheapCoinItem = coinItem;
						}
						else{
							// Using >= means that among equal costs the later pack in set order
							// wins: costs 6, 3, 3 pick the third pack.
							if(cheapCoinItem.androidcost>=coinItem.androidcost)
							{
								cheapCoinItem = coinItem;
							}
						}
					}
				}
			}
			// With no usable pack in the set, no dialog is shown and the callback is never
			// invoked.
			if(cheapCoinItem!=null)
			{
				ShowBuyDialouge(cheapCoinItem,cheapCoinItem.androidcost.ToString(),"SHOP_LIST_TITLE1",cheapCoinItem.Amount.ToString(),"SHOP_COIN",delega);
			}
		}
		else if(item.currency == Currency.Gem)
		{
			ItemSet gemItemSet = ItemManager.Instance.GetItemSet ("gempack");
			Item_CurrencyPack cheapGemItem = null;
			foreach (Item iter in gemItemSet.items) {
				if(iter is Item_CurrencyPack)
				{
					Item_CurrencyPack gemItem = iter as Item_CurrencyPack;
					if(gemItem.IsPlatformCanUse()){
						if(cheapGemItem == null)
						{
							cheapGemItem = gemItem;
						}
						else{
							if(cheapGemItem.androidcost>=gemItem.androidcost)
							{
								cheapGemItem = gemItem;
							}
						}
					}
				}
			}
			if(cheapGemItem!=null)
			{
				ShowBuyDialouge(cheapGemItem,cheapGemItem.androidcost.ToString(),"SHOP_LIST_TITLE6",cheapGemItem.Amount.ToString(),"SHOP_GEM",delega);
			}
		}
		else if(item.currency == Currency.RealMoney)
		{
		}
		else if(item.currency == Currency.CharacterToken2)
		{
			int haveNum = GameState.GetCurrencyCount(Currency.CharacterToken2);
			// With 120 held, 30 more are asked for; the value is only used when fewer than 150 are
			// held.
			int needExtraNum = 150 - haveNum;
			if(haveNum < 150)
			{
				MenuManager menuManager = MenuManager.Instance;
				ItemManager itemManager = ItemManager.Instance;
				Locale locale =  LocaleManager.Instance.locale;
				DialogueFriends dialogue = TransformUtils.Instantiate(menuManager.DefaultThreeButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore) as DialogueFriends;
				dialogue.transform.localScale = Vector3.one;
				dialogue.name = "BuyDialouge";
				// The cancel path goes through OnClickBack, which also handles unpausing; the Go
				// path pops this dialog before opening the shop.
				dialogue.Setup(locale.Localise("GUI_NOTENOUGHT_CHIP"),string.Format(locale.Localise("GUI_NEED_MORE_CHIP"),needExtraNum.ToString()),locale.Localise("GUI_GO"),delegate() {menuManager.PopDialogue(); GotoMysteryChest(shopMenu);},locale.Localise("GUI_CANCEL"),delegate() {OnClickBack();},item.iconTextureName);
				// If the menu stack refuses the dialog, the instance is destroyed so it does not
				// linger under the dialog root.
				if (!menuManager.Push(dialogue))
					Destroy(dialogue.gameObject);
			}
		}
	}
	
	public void ShowBuyDialouge(Item_CurrencyPack item, string price, string listTitle, string currencyNum, string currencyType,System.Action<bool> delega = null)
	{
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		
		Locale locale =  LocaleManager.Instance.locale;
		
		DialogueFriends dialogue = TransformUtils.Instantiate(menuManager.DefaultThreeButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore) as DialogueFriends;
		dialogue.transform.localScale = Vector3.one;
		dialogue.name = "BuyDialouge";
		// SHOP_TEXT1 receives five values in order: currency name, price, list title, pack amount
		// and currency name again.
		dialogue.Setup(locale.Localise("SHOP_TITLE"),string.Format(locale.Localise("SHOP_TEXT1"),locale.Localise(currencyType),price,locale.Localise(listTitle),currencyNum,locale.Localise(currencyType)),locale.Localise("GUI_OK"),delegate() {menuManager.PopDialogue(); JumpToBuy(item, delega);},locale.Localise("GUI_CANCEL"),delegate() {OnClickBack();});
        string channelName = Normerix1Manager.Instance.GetChannelName();
        // The channel name decides the confirm label: telecom3 gets SHOP_BuyTen_OK, every other
        // channel GUI_OK, with the same text and callbacks.
        if (channelName != "telecom3")
        {
            dialogue.Setup(locale.Localise("SHOP_TITLE"), string.Format(locale.Localise("SHOP_TEXT1"), locale.Localise(currencyType), price, locale.Localise(listTitle), currencyNum, locale.Localise(currencyType)), locale.Localise("GUI_OK"), delegate() { menuManager.PopDialogue(); JumpToBuy(item, delega); }, locale.Localise("GUI_CANCEL"), delegate() { OnClickBack(); });
        }
        else
        {
            dialogue.Setup(locale.Localise("SHOP_TITLE"), string.Format(locale.Localise("SHOP_TEXT1"), locale.Localise(currencyType), price, locale.Localise(listTitle), currencyNum, locale.Localise(currencyType)), locale.Localise("SHOP_BuyTen_OK"), delegate() { menuManager.PopDialogue(); JumpToBuy(item, delega); }, locale.Localise("GUI_CANCEL"), delegate() { OnClickBack(); });
        }
		if (!menuManager.Push(dialogue))
			Destroy(dialogue.gameObject);
	}
	
	public void GotoMysteryChest(ShopMenu shopMenu)
	{
		// A null shop menu means nothing is pushed and the player stays where they are.
		if(shopMenu == null) return;
		
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		
		// First throws InvalidOperationException when the singleuse set is empty.
		Item item = itemManager.GetItemSet ("singleuse").items.First ();
		
		// The shop menu goes on the stack before the item is pushed into it.
		menuManager.Push (shopMenu);
		shopMenu.PushItem(item, true);
	}
	
	public void JumpToBuy(Item item,System.Action<bool> delega = null)
	{
		// The item is bought only when the purchase dialog reports true; the caller's callback is
		// passed through to it.
		if (PurchaseDialogManager.Instance.ShowPurchaseDialog(item, delega))
			ItemManager.Instance.BuyItem(item);
	}
	
	public void OnClickBack()
	{
		MenuManager menuManager = MenuManager.Instance;
		menuManager.PopDialogue();
		// Outside a paused game only the dialog is popped.
		if(SkiGameManager.Instance.Paused)
		{
			SkiGameManager.Instance.Paused = false;
			// Music and sound effects are re-enabled only when the stored string is exactly
			// "true"; any other value turns them off.
			if(GameState.GetString("NowMusicEnbale").Equals("true")){
				SoundManager.Instance.MusicEnabled = true;
			}else{
				SoundManager.Instance.MusicEnabled = false;
			}
			if(GameState.GetString("NowSFXEnabled").Equals("true"))
			{
				SoundManager.Instance.SFXEnabled = true;
			}else{
				SoundManager.Instance.SFXEnabled = false;
			}
			menuManager.PopTo(SkiGameManager.Instance.pauseMenu);
		}
	}
	
	/// <summary>
	/// Returns the second word only when the text splits into exactly two space-separated parts:
	/// "12 coins" gives "coins", "a b c" gives an empty string.
	/// </summary>
	private string SplitFromFormat(string format)
	{
		string[] splitFormat = format.Split(new char[]{' '});
		if(splitFormat.Length == 2)
		{
			return (splitFormat[1]);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Same cheapest-pack choice as the coin branch, with ties going to the later pack, tracked
	/// through a local cost; returns null when no coin pack is usable.
	/// </summary>
	public Item minCoinItem()
	{
		ItemSet coinItemSet = ItemManager.Instance.GetItemSet ("coinpack");
		Item_CurrencyPack cheapCoinItem = null;
		int cheapestCost = 0;
		foreach (Item iter in coinItemSet.items) {
			if(iter is Item_CurrencyPack)
			{
				Item_CurrencyPack coinItem = iter as Item_CurrencyPack;
				if(coinItem.IsPlatformCanUse()){
					if(cheapCoinItem == null)
					{
						cheapCoinItem = coinItem;
						cheapestCost = coinItem.androidcost;
					}
					else{
						if(cheapestCost>=coinItem.androidcost)
						{
							cheapCoinItem = coinItem;
							cheapestCost = coinItem.androidcost;
						}
					}
				}
			}
		}
		return cheapCoinItem;
	}
}
