/*
 * Runs a timed offer to buy the second-chance gizmo during a run. OnOpen hides two HUD consumable
 * buttons, and ResetClock reads the current price, clears the gizmo selection and starts the
 * StartTimer coroutine. That coroutine ignores input for delay seconds, then drains a clock over
 * duration seconds, and on timeout Cancel has the avalanche hit the player. A buy with enough
 * currency pays, selects the item, restores the HUD and pops the menu. Without enough it offers a
 * gem pack, and cancelling or finishing that purchase restarts the clock through ResetClock.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SecondChanceMenu : Menu
{
	public float delay = 1.0f;
	public float duration = 3.0f;
	public UILabel purchaseText;
	public UISprite countdownSprite;
	public GameObject bigHand;
	public GameObject smallHand;

	private int m_cancelPressCount;
	private float m_timer;
	private float m_timeLastFrame;
	private ItemSet m_itemSet;
	private Item m_item;
	private bool m_ready;
	private Item_CurrencyPackDiscrete cheapGem;

	// Use this for initialization
	void Start () 
	{
		ItemSet itemSet = ItemManager.Instance.GetItemSet("gempack");
		// The foreach casts every gempack item to Item_CurrencyPackDiscrete, so an item of another
		// type throws. If no item has this name, cheapGem stays null and DoQuickBuyGem does
		// nothing.
		foreach (Item_CurrencyPackDiscrete gem in itemSet.items) {
			if(gem.name == "Product_HandfulGemPack")
			{
				cheapGem = gem;
				break;
			}
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();

		Transform coinMagnetTransf = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_CoinMagnet");
		Transform boosterTransf = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_Booster");

		if(coinMagnetTransf != null && boosterTransf != null)
		{
			coinMagnetTransf.gameObject.SetActive(false);
			boosterTransf.gameObject.SetActive(false);
		}
		ResetClock();
	}

	private void ResetClock()
	{
		countdownSprite.fillAmount = 1.0f;
		bigHand.transform.localEulerAngles = Vector3.zero;
		smallHand.transform.localEulerAngles = Vector3.zero;

		m_itemSet = ItemManager.Instance.GetItemSet("gizmo");
		// The gizmo set must contain an Item_SecondChance; otherwise m_item is null and
		// RefreshCurrentCost below throws.
		m_item = m_itemSet.items.FirstOrDefault(i => i is Item_SecondChance);
		// 停止掉当前已选择得能力。
		m_itemSet.SelectItem(-1, false);

		m_item.RefreshCurrentCost();
		int price = m_item.CurrentCostInfo.cost;
		Locale locale = LocaleManager.Instance.locale;
		purchaseText.text = string.Format(locale.GetLocalisedString("GUI_SECOND_CHANCE_BUTTON"),
			price + " " + locale.GetLocalisedString(CurrencyHelper.GetLanguageKey(m_item.CurrentCostInfo.currency, price)));

		// A restart resets the elapsed time but not m_ready, which only OnClose clears.
		m_cancelPressCount = 0;
		m_timeLastFrame = Time.realtimeSinceStartup;
		m_timer = 0.0f;
		// Started by name so that the StopCoroutine("StartTimer") calls in the buy and store paths
		// can stop it.
		StartCoroutine("StartTimer");
	}

	public override void OnClose()
	{
		base.OnClose();
		m_ready = false;
	}

	/// <summary>
	/// Returns true without acting, so a back press cannot dismiss the offer.
	/// </summary>
	public override bool OnBack()
	{
		return true;
	}

	/// <summary>
	/// Uses Time.realtimeSinceStartup deltas, so the clock advances even when the game time scale
	/// is zero. Example with delay 1 and duration 3: at m_timer 2.5, t = 1 - 1.5/3 = 0.5, giving
	/// fill 0.5, a big hand at 180 degrees and a small hand at 540. The loop ends once m_timer
	/// reaches 4, and Cancel follows.
	/// </summary>
	private IEnumerator StartTimer()
	{
		while (m_timer < duration + delay)
		{
			float timeThisFrame = Time.realtimeSinceStartup;
			float delta = timeThisFrame - m_timeLastFrame;
			m_timer += delta;
			m_timeLastFrame = timeThisFrame;

			if (m_timer >= delay)
			{
				m_ready = true;
				float t = 1.0f - ((m_timer - delay) / duration);
				countdownSprite.fillAmount = Mathf.Lerp(0.0f, 1.0f, t);
				bigHand.transform.localEulerAngles = Vector3.forward * Mathf.Lerp(0, 360, t);
				smallHand.transform.localEulerAngles = Vector3.forward * Mathf.Lerp(0, 360 * 3, t);
			}

			yield return null;
		}

		Cancel();
	}

	public void OnCancelPress()
	{

	}

	public void OnCancel()
	{
		if(m_ready)
		{
			Cancel();
		}
	}

	public void OnBuyPress()
	{
		if (m_ready)
		{
			StopCoroutine("StartTimer");
			
			// Pays from the balance directly: IncrementCurrencyCount with the negated cost deducts
			// it, and GameState.Save persists the change.
			if(GameState.GetCurrencyCount(m_item.CurrentCostInfo.currency) >= m_item.CurrentCostInfo.cost)
			{
				Transform coinMagnetTransf = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_CoinMagnet");
				Transform boosterTransf = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_Booster");

				if(coinMagnetTransf != null && boosterTransf != null)
				{
					coinMagnetTransf.gameObject.SetActive(true);
					boosterTransf.gameObject.SetActive(true);
				}
			
				m_itemSet.SelectItem(m_item, false);
				GameState.IncrementCurrencyCount(m_item.CurrentCostInfo.currency, -m_item.CurrentCostInfo.cost);
				Item_SecondChance item = m_itemSet.ItemInstance as Item_SecondChance;
				// Clears the gizmo selection again once the item's jetpack effect completes.
				item.OnJetpackComplete = () => m_itemSet.SelectItem(-1, false);
				GameState.Save();

				MenuManager.Instance.PopMenu();

                AnalyticsManager.Instance.SendEvent("Continue",
                    1, (char)LevelManager.Instance.CurrentLevel,
                    "Game_Play", "Session");
			    Normerix1Manager.Instance.SendUmengEventGem(m_item.CurrentCostInfo.cost);
			}
			else
			{
				DoQuickBuyGem();
			}
		}
	}

	public void OpenStore()
	{
		if (m_ready)
		{
			StopCoroutine("StartTimer");
			MiniShopMenu miniShopMenu = SkiGameManager.Instance.miniShopMenu;
			MenuManager.Instance.Push(miniShopMenu);
			miniShopMenu.SetActiveCategories(new[] { "gempack" }, null);
			miniShopMenu.DescriptionText.text = LocaleManager.Instance.locale.GetLocalisedString("GUI_SECOND_CHANCE_MINISHOP_DESCRIPTION");
		}	
	}

	public void DoQuickBuyGem()
	{
		if(m_ready)
		{
			StopCoroutine("StartTimer");
			if (cheapGem != null)
			{
				string channelName = Normerix1Manager.Instance.GetChannelName();
				// The custom confirmation dialog appears only when ShowPurchaseDialog returns
				// true. The timer stays stopped until a dialog path calls ResetClock.
				if(PurchaseDialogManager.Instance.ShowPurchaseDialog(cheapGem, OnQuickBuyGemResult))
				{
					ShowBuyDialouge(cheapGem, "2", "SHOP_LIST_TITLE6", "10", "SHOP_GEM");
				}
			}
		}
	}
	// 显示购买提示窗
    public void ShowBuyDialouge(Item_CurrencyPack item, string price, string listTitle, string currencyNum, string currencyType, System.Action<bool> delega = null)
    {
        MenuManager menuManager = MenuManager.Instance;
        ItemManager itemManager = ItemManager.Instance;
        Locale locale = LocaleManager.Instance.locale;
		DialogueFriends metadialogue = TransformUtils.Instantiate(menuManager.DefaultThreeButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore) as DialogueFriends;
		metadialogue.transform.localScale = Vector3.one;
		metadialogue.name = "BuyDialouge";

		string channelName = Normerix1Manager.Instance.GetChannelName();
		
		// Both branches build the same dialog; only the OK label key differs for the telecom3
		// channel.
		if(channelName != "telecom3")
		{
			metadialogue.Setup(
				locale.Localise("SHOP_TITLE"),
				string.Format(locale.Localise("SHOP_TEXT1"), locale.Localise(currencyType), price, locale.Localise(listTitle), currencyNum, locale.Localise(currencyType)),
				locale.Localise("GUI_OK"), 
				()=>{
						menuManager.PopDialogue();
						OnResult();
					},
				locale.Localise("GUI_CANCEL"),
				()=>{
						OnClickCancel();
					});
		}
		else
		{
			metadialogue.Setup(
				locale.Localise("SHOP_TITLE"),
				string.Format(locale.Localise("SHOP_TEXT1"), locale.Localise(currencyType), price, locale.Localise(listTitle), currencyNum, locale.Localise(currencyType)),
				locale.Localise("SHOP_BuyTen_OK"), 
				()=>{
						menuManager.PopDialogue();
						OnResult();
					},
				locale.Localise("GUI_CANCEL"),
				()=>{
						OnClickCancel();
					});
		}
		
		// If the menu manager refuses the dialog, the instantiated copy is destroyed.
		if(!menuManager.Push(metadialogue))
			DestroyObject(metadialogue.gameObject);
    }

    private void OnClickCancel()
    {
		MenuManager menuManager = MenuManager.Instance;

		menuManager.PopDialogue();
        ResetClock();
	}

	/// <summary>
	/// Runs from the dialog's OK button: it asks PurchaseDialogManager again and buys cheapGem only
	/// when that returns true.
	/// </summary>
	public void OnResult()
	{
		if(PurchaseDialogManager.Instance.ShowPurchaseDialog(cheapGem, OnQuickBuyGemResult))
		{
            ItemManager.Instance.BuyItem(cheapGem);
		}
	}

	public void OnQuickBuyGemResult(bool isSuccess)
	{
        ResetClock();
	}

	private void Cancel()
	{
		// Without a player instance the timeout has no effect.
		if (Player.Instance == null)
		{
			return;
		}

        SkiGameManager.Instance.HitByAvalanche(Player.Instance);
	}
}
