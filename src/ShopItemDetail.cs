/*
 * Drives the shop's detail panel for one selected item. Assigning ShopItem redraws the panel from
 * the item's type and state: icon, description, action-button label and enabled state, consumable
 * count, achievement panel, prize-list button and restore button. A press on the action button
 * goes through OnClickInternal, which unequips, equips, spends in-game currency, starts a
 * real-money purchase, or explains a missing prerequisite or a shortfall. A real-money purchase
 * pushes a blocking dialogue into m_purchaseBlocker and records m_purchaseItem; ItemManager's
 * OnBuyItemResponse later reaches BuyItemRespose, which uses both fields to decide whether this
 * panel started that purchase. Awake subscribes to ItemManager and StoreManager events and
 * OnDestroy removes them, and after most state changes the setter is re-run on the same value to
 * refresh the display.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemDetail : MonoBehaviour
{
	public delegate void OnItemPurchasedHandler(Item item, bool success);

	/// <summary>
	/// Raised with true after a successful in-game-currency spend in OnClickInternal, and with the
	/// store's result at the end of every BuyItemRespose call, including results for purchases this
	/// panel did not start.
	/// </summary>
	public ShopItemDetail.OnItemPurchasedHandler OnItemPurchased { get;set; }
	/// <summary>
	/// Invoked only when the player presses OK on a dialogue built by the HideAndShow methods: true
	/// for the success dialogues, false for the failure one. It is not called when those dialogues
	/// are created.
	/// </summary>
	public System.Action<bool> OnPurchaseResponseComplete { get;set; }

	/// <summary>
	/// Assigning is the panel's full redraw. Callers in this class reassign the current value to
	/// refresh after equipping, unequipping or buying.
	/// </summary>
	public ShopItem ShopItem
	{
		get
		{
			return m_shopItem;
		}
		set
		{
			// Both reference comparisons are taken before the field is overwritten. The first
			// assignment, with the field still null, plays no select sound, and neither does
			// reassigning the same ShopItem.
			bool shopItemChanged = m_shopItem != value;
			bool isFirstTime = m_shopItem == null;
			m_shopItem = value;

			// value.Item is read without a null check, so the setter expects a non-null ShopItem
			// that holds an Item.
			Item item = value.Item;

			//Sound
			if (!isFirstTime && shopItemChanged)
			{
				SoundManager.Instance.PlaySound(item.selectSound);
			}

			if (!string.IsNullOrEmpty(item.iconTextureName))
			{
				// The texture is reloaded only when the icon name differs from the one last shown.
				// The old texture is unloaded only after the new one has loaded, so a failed load
				// keeps both the previous image and its recorded name.
				if (m_currentIconName == null || m_currentIconName != item.iconTextureName)
				{
					Texture texture = AssetManager.LoadAsset<Texture>(item.iconTextureName);
					if (texture != null)
					{
						AssetManager.UnloadAsset<Texture>(m_itemImage.mainTexture);
						m_itemImage.mainTexture = texture;
						m_currentIconName = item.iconTextureName;
					}
				}
			}

			Locale locale = LocaleManager.Instance.locale;
			m_itemDescription.text = item.LocalisedDescription;
			// Viewing an item in this panel clears its new flag.
			item.IsNew = false;

			UpdateAchievementStars(item);

			// hide the action button if the item isn't valid (eg. game was purchased on steam and license is pending?)
			ItemSet itemSet = value.ItemSet;

			deleteAdObj.SetActive(false);

			// The flare is switched off here and switched back on below, only when the item is the
			// set's current item.
			if (m_fx_flare.activeSelf) {
				m_fx_flare.SetActive (false);
			}

			// The first matching branch sets the label and enabled state, so order decides the
			// result. For example, an equipped product gets Equipped or Unequip and never reaches
			// the product Buy branch.
			if (item == itemSet.CurrentItem)
			{
				// The item equipped at the set's default index can't be unequipped, so the button
				// is disabled. Any other equipped index offers Unequip, which OnClickInternal
				// handles by selecting the default index.
				if (m_shopItem.SetIndex == itemSet.defaultIndex)
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_EQUIPPED");
					m_actionButton.isEnabled = false;

				}
				else
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_UNEQUIP");
					m_actionButton.isEnabled = true;
				}
				if (!m_fx_flare.activeSelf) {
					m_fx_flare.SetActive (true);
				}
			}
			else if (item is Item_Product)
			{
				// An unlocked non-consumable product is already owned: a coin doubler reads
				// Equipped, any other reads Bought, and the button is disabled in both cases.
				// Otherwise Buy is enabled only when StoreManager reports that it can sell this
				// product.
				if (item is Item_NonConsumableProduct && item.Unlocked)
				{

					if (item is Item_CoinDoubler) {
						m_actionButtonLabel.text = locale.Localise ("ITEM_EQUIPPED");
					} else {
						m_actionButtonLabel.text = locale.Localise ("ITEM_BUYED");
					}
					m_actionButton.isEnabled = false;
				}
				else
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_BUY");
					m_actionButton.isEnabled = StoreManager.Instance.CanPurchaseProduct(item as Item_Product);
				}
			}
			else if (item is Item_Consumable)
			{
				m_actionButtonLabel.text = locale.Localise("ITEM_BUY");
				m_actionButton.isEnabled = true;
			}
			else if (item is Item_Upgrade)
			{
				// An unlocked upgrade shows the full-upgrade label with the button disabled, and a
				// locked upgrade offers Upgrade.
				if (item.Unlocked)
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_UPGRADE_FULL");
					m_actionButton.isEnabled = false;
				}
				else
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_UPGRADE");
					m_actionButton.isEnabled = true;
				}
			}
			else if (item.Unlocked)
			{
				m_actionButton.isEnabled = true;
				// The button stays enabled for any unlocked item. A cached item offers Equip and
				// an uncached one offers Download.
				if (item.IsCached)
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_EQUIP");
				}
				else
				{
					m_actionButtonLabel.text = locale.Localise("ITEM_DOWNLOAD");
				}
			}
			else if (item.lockedUntilUpdate)
			{
				m_actionButton.isEnabled = false;
				m_actionButtonLabel.text = locale.Localise("ITEM_COMING_SOON");
			}
			else if (item.requiredLevel > LevelManager.Instance.CurrentLevel)
			{
				m_actionButton.isEnabled = false;
				m_actionButtonLabel.text = locale.Localise("ITEM_LOCKED");
				// requiredLevel counts from 1, so requiredLevel 3 reads levelDescriptors[2]. The
				// description is replaced by the level number and that descriptor's localised
				// name.
				m_itemDescription.text = string.Format(locale.Localise("ITEM_LOCKED_DESC"), item.requiredLevel, locale.Localise(LevelManager.Instance.levelDescriptors[item.requiredLevel - 1].name));
			}
			else if ((item.requiredItem && !item.requiredItem.Unlocked))
			{
				// A locked prerequisite still shows an enabled Buy button. The click then reaches
				// the dependency dialogue in OnClickInternal, and the description names the
				// required item.
				m_actionButtonLabel.text = locale.Localise("ITEM_BUY");
				m_actionButton.isEnabled = true;
				m_itemDescription.text = string.Format(locale.Localise("ITEM_DEPENDENCY_DESC"), locale.Localise(item.requiredItem.displayName));
			}
			else
			{
				m_actionButton.isEnabled = true;
				m_actionButtonLabel.text = locale.Localise("ITEM_BUY");
			}

			// An invalid item hides the button entirely; the label chosen above is kept but not
			// visible.
			m_actionButton.gameObject.SetActive(item.IsValid);

			// no point displaying amount of consumables if they are consumed on collecting
			Item_Consumable itemConsumable = item as Item_Consumable;
			// Mystery chests are consumables, but their count is not shown.
			if (itemConsumable && !(itemConsumable is Item_ConsumableMysteryChest))
			{
				m_consumeableCount.enabled = true;
				m_consumeableCount.text = itemConsumable.consumable.CurrentCount.ToString();
			}
			else
			{
				m_consumeableCount.enabled = false;
			}

			Item_SkipMission skipMission = item as Item_SkipMission;
			// A skip-mission item swaps the item image for the achievement list and highlights the
			// achievement at its missionIndex. Rank stars are shown only while at least one
			// achievement is active.
			if (skipMission)
			{
				if (AchievementManager.Instance.ActiveAchievements.Count > 0)
				{
					m_achievementPanel.UpdateStars();
					m_achievementPanel.rankTransition.SetAutoShow();
				}
				else
				{
					m_achievementPanel.rankTransition.SetAutoHide();
				}

				m_achievementPanel.achievementList.Show();
				m_achievementPanel.achievementList.HighlightAchievement(skipMission.missionIndex);

				m_imageTransition.SetAutoHide();
			}
			else
			{
				m_achievementPanel.rankTransition.SetAutoHide();
				m_achievementPanel.achievementList.Hide();

				m_imageTransition.SetAutoShow();
			}

			// This applies when the item is locked and costs more of any of the four
			// character-token currencies than the player holds. For example, a cost of 5 with 3
			// held replaces the description with the token help widget and forces the button on,
			// so a click reaches the not-enough dialogue.
			if(!item.Unlocked && item.CurrentCostInfo.cost > GameState.GetCurrencyCount(item.CurrentCostInfo.currency)
				&& (item.CurrentCostInfo.currency == Currency.CharacterToken0
		   			|| item.CurrentCostInfo.currency == Currency.CharacterToken1
					|| item.CurrentCostInfo.currency == Currency.CharacterToken2
					|| item.CurrentCostInfo.currency == Currency.CharacterToken3))
			{
				m_itemDescription.enabled = false;
				m_characterTokenHelp.Item = item;
				m_characterTokenHelp.gameObject.SetActive(true);
				m_actionButton.isEnabled = true;
			}
			else if(!(item is Item_Upgrade))
			{
				m_itemDescription.enabled = true;
				m_characterTokenHelp.gameObject.SetActive(false);
			}
			Item_ConsumableMysteryChest mysteryChest = item as Item_ConsumableMysteryChest;
			if (mysteryChest)
			{
				m_prizeListButtonTransition.SetAutoShow();
			}
			else
			{
				m_prizeListButtonTransition.SetAutoHide();
			}
			// The chest panel is closed on every setter call, including refreshes of the same
			// item.
			m_mysteryChestPanel.Close();

			// The restore button shows only where the store supports restoring, and only for a
			// locked non-consumable product or Slope that StoreManager reports it can sell.
			if (StoreManager.Instance.IsRestoreTransactionsSupported) 
			{
				if (item is Item_NonConsumableProduct || item is Slope) 
				{
					if (!item.Unlocked && StoreManager.Instance.CanPurchaseItem(item)) 
					{
						m_restoreButton.gameObject.SetActive (true);
					} 
					else 
					{
						m_restoreButton.gameObject.SetActive (false);
					}
				}
				else {
					m_restoreButton.gameObject.SetActive (false);
				}
			} 
			else 
			{
				m_restoreButton.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Returns true for any reachability other than NotReachable.
	/// </summary>
	private static bool HasInternetConnection()
	{
		return (Application.internetReachability != NetworkReachability.NotReachable);
	}

	/// <summary>
	/// Hides pooled star sprites from the item's achievement count upward, then asks the grid to
	/// lay out again. Stars below that count keep their current state.
	/// </summary>
	private void UpdateAchievementStars(Item item)
	{
		for( int i = item.achievements.Length; i < m_instantiatedAchievementStars.Count; ++i)
		{
			m_instantiatedAchievementStars[i].gameObject.SetActive(false);
		}
		m_achievementStarGrid.repositionNow = true;
	}

	/// <summary>
	/// The button handlers and the store and restore events are subscribed here; OnDestroy
	/// unsubscribes the events, so the singletons let go of this panel once it is destroyed.
	/// </summary>
	void Awake()
	{
		EventDelegate.Add(m_actionButton.onClick, OnClick);

		// The event is accessed on the ItemManager type, so it delivers every purchase result,
		// including ones this panel did not start. BuyItemRespose tells them apart.
		ItemManager.OnBuyItemResponse += BuyItemRespose;

		// Restore results arrive through these two events after OnRestorePurchase starts a
		// restore.
		StoreManager.Instance.OnRestoreTransactionsSucceeded += OnRestoreTransactionsSucceeded;
		StoreManager.Instance.OnRestoreTransactionsFailed += OnRestoreTransactionsFailed;

		EventDelegate.Add(m_restoreButton.onClick, OnRestorePurchase);
	}

	void OnDestroy()
	{
		ItemManager.OnBuyItemResponse -= BuyItemRespose;

		StoreManager.Instance.OnRestoreTransactionsSucceeded -= OnRestoreTransactionsSucceeded;
		StoreManager.Instance.OnRestoreTransactionsFailed -= OnRestoreTransactionsFailed;
	}

	/// <summary>
	/// Both restore outcomes pass OnRestoreRefresh to PurchaseDialogManager as the callback, with a
	/// flag for success. The failure handler discards the error string.
	/// </summary>
	void OnRestoreTransactionsSucceeded()
	{
		PurchaseDialogManager.Instance.TryHideAndShowRestoreDialog (true, OnRestoreRefresh);
	}

	void OnRestoreTransactionsFailed(string error)
	{
		PurchaseDialogManager.Instance.TryHideAndShowRestoreDialog (false, OnRestoreRefresh);
	}

	void OnRestoreRefresh(bool isSuccess)
	{
		// Only a successful restore asks the shop menu to refresh its other items.
		if (isSuccess) 
		{
			m_shopMenu.UpdateOtherItem ();
		}
	}

	/// <summary>
	/// Passes OnPushDialogue as the push function. The consumable-product path and the dependency
	/// dialogue in OnClickInternal push through their own routes instead of this argument.
	/// </summary>
	public void OnClick()
	{
		OnClickInternal(OnPushDialogue);
	}

	/// <summary>
	/// Starts the store restore and shows the restore dialogue at once. The outcome arrives later
	/// through the StoreManager events.
	/// </summary>
	public void OnRestorePurchase()
	{
		StoreManager.Instance.RestoreTransactions ();

		PurchaseDialogManager.Instance.ShowRestoreDialog ();
	}

	/// <summary>
	/// Returns MenuManager.Push's result. Every caller in this class destroys its dialogue when
	/// this returns false, so a refused push leaves no dialogue object behind.
	/// </summary>
	public bool OnPushDialogue(Dialogue d)
	{
		MenuManager menuManager = MenuManager.Instance;
		return menuManager.Push(d);
	}

	/// <summary>
	/// Real-money purchase for a general Item. If billing is unsupported or the item can't be sold,
	/// it shows a one-button Sorry dialogue, plays a fail sound and returns. Otherwise it sends
	/// analytics and pushes a blocking dialogue, and the buy request is sent only if that push
	/// succeeded.
	/// </summary>
	public void ShowPurchasingDialogAndBuy(Item item)
	{
		System.Func<Dialogue, bool> pushMethod = OnPushDialogue;
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;
		
		if (!StoreManager.Instance.IsBillingSupported)
		{
			Dialogue newDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
			newDialogue.transform.localScale = Vector3.one;
			newDialogue.Setup(locale.Localise("GUI_SORRY"), locale.Localise("GUI_IAP_NOT_AVAILABLE"), locale.Localise("GUI_OK"), () =>
			{
				menuManager.PopDialogue();
				Destroy(newDialogue.gameObject);
			}, null, null);
			if (!pushMethod(newDialogue))
			{
				Destroy(newDialogue.gameObject);
			}
			
			SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
			return;
		}
		
		// show temp dialog, need to wait for async success or failure of purchase
		if (!StoreManager.Instance.CanPurchaseItem(item))
		{
			Dialogue newDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
			newDialogue.transform.localScale = Vector3.one;
			newDialogue.Setup(locale.Localise("GUI_SORRY"), locale.Localise("GUI_PURCHASE_NOT_AVAILABLE"), locale.Localise("GUI_OK"), () =>
			{
				menuManager.PopDialogue();
				Destroy(newDialogue.gameObject);
			}, null, null);
			if (!pushMethod(newDialogue))
			{
				Destroy(newDialogue.gameObject);
			}
			
			SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
			return ;
		}
		
		AnalyticsManager.Instance.SendEvent("StartBuy_" +
		                                    item.ShortProductId,
		                                    ItemManager.Instance.CountPurchasedItems(),
		                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "IAP");
		
		// show a spinner or something
		m_purchaseBlocker = TransformUtils.Instantiate(menuManager.DefaultBlockingDialogue, menuManager.DialogueRoot);
		// A purchase counts as in flight while m_purchaseBlocker is set. OnClickInternal starts a
		// new purchase only when it compares equal to null, and BuyItemRespose requires it before
		// treating a result as its own.
		m_purchaseBlocker.name = "ProcessingPurchase";
		m_purchaseBlocker.transform.localScale = Vector3.one;
		m_purchaseBlocker.Setup(locale.Localise("GUI_PURCHASE_PROCESSING"), locale.Localise("GUI_PURCHASE_PROCESSING_DESC"), null, null);
		// prevent user from interracting (no back if we can ignore onFocus) Probably easier just to push dialogue w/ blocker panel
		if (!pushMethod(m_purchaseBlocker))
		{
			Destroy(m_purchaseBlocker.gameObject);
			m_purchaseBlocker = null;
		}
		else
		{
			// Records which ShopItem was on show at purchase time, so the response can still be
			// matched and selected if the panel moves to another item before it arrives.
			m_purchaseItem = m_shopItem;
			ItemManager.Instance.BuyItem(item);
		}
	}

	/// <summary>
	/// Same flow as the Item overload, but availability is checked with CanPurchaseProduct. It is
	/// chosen whenever the argument's static type is Item_Product, as in the consumable-product
	/// branch of OnClickInternal.
	/// </summary>
	public void ShowPurchasingDialogAndBuy(Item_Product item)
	{
		System.Func<Dialogue, bool> pushMethod = OnPushDialogue;
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		if (!StoreManager.Instance.IsBillingSupported)
		{
			Dialogue newDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
			newDialogue.transform.localScale = Vector3.one;
			newDialogue.Setup(locale.Localise("GUI_SORRY"), locale.Localise("GUI_IAP_NOT_AVAILABLE"), locale.Localise("GUI_OK"), () =>
				{
					menuManager.PopDialogue();
					Destroy(newDialogue.gameObject);
				}, null, null);
			if (!pushMethod(newDialogue))
			{
				Destroy(newDialogue.gameObject);
			}
			
			SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
			return;
		}

		// show temp dialog, need to wait for async success or failure of purchase
		if (!StoreManager.Instance.CanPurchaseProduct(item))
		{
			Dialogue newDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
			newDialogue.transform.localScale = Vector3.one;
			newDialogue.Setup(locale.Localise("GUI_SORRY"), locale.Localise("GUI_PURCHASE_NOT_AVAILABLE"), locale.Localise("GUI_OK"), () =>
				{
					menuManager.PopDialogue();
					Destroy(newDialogue.gameObject);
				}, null, null);
			if (!pushMethod(newDialogue))
			{
				Destroy(newDialogue.gameObject);
			}
			
			SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
			return ;
		}
		
		AnalyticsManager.Instance.SendEvent("StartBuy_" +
		                                    item.ShortProductId,
		                                    ItemManager.Instance.CountPurchasedItems(),
		                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "IAP");
		
		// show a spinner or something
		m_purchaseBlocker = TransformUtils.Instantiate(menuManager.DefaultBlockingDialogue, menuManager.DialogueRoot);
		m_purchaseBlocker.name = "ProcessingPurchase";
		m_purchaseBlocker.transform.localScale = Vector3.one;
		m_purchaseBlocker.Setup(locale.Localise("GUI_PURCHASE_PROCESSING"), locale.Localise("GUI_PURCHASE_PROCESSING_DESC"), null, null);
		// prevent user from interracting (no back if we can ignore onFocus) Probably easier just to push dialogue w/ blocker panel
		if (!pushMethod(m_purchaseBlocker))
		{
			Destroy(m_purchaseBlocker.gameObject);
			m_purchaseBlocker = null;
		}
		else
		{
			m_purchaseItem = m_shopItem;
			ItemManager.Instance.BuyItem(item);
		}
	}

	/// <summary>
	/// Branches are tried in order: unequip an equipped non-default item; buy a consumable product;
	/// handle a real-money item whose prerequisite is met (buy it if locked, equip it otherwise);
	/// equip any other unlocked item; show the dependency dialogue for a locked prerequisite;
	/// otherwise spend in-game currency or explain the shortfall.
	/// </summary>
	public void OnClickInternal(System.Func<Dialogue, bool> pushMethod)
	{
		Item item = m_shopItem.Item;
		ItemSet itemSet = m_shopItem.ItemSet;
		Debug.Log("item   " + item + "   !(item as Item_Product)    "
		          + !(item as Item_Product) + "  item.Unlocked   " + item.Unlocked );
		// already equiped - unequip
		if (itemSet.CurrentItem == item && m_shopItem.SetIndex != itemSet.defaultIndex)
		{
			itemSet.SelectItem(m_shopItem.ItemSet.defaultIndex, true);
			
			AnalyticsManager.Instance.SendEvent("Unequip_" + item.name,
			                                    ItemManager.Instance.CountPurchasedItems(),
			                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "Item");
			
			// event is cached! cannot update so must re-create event with updated info
			ShopItem = m_shopItem;
			// Reassigning Item to itself runs ShopItem.Item's setter again. This pairing with the
			// ShopItem reassignment follows every equip, unequip and purchase in this class.
			m_shopItem.Item = m_shopItem.Item;
		}
		else if (item as Item_ConsumableProduct)
		{
			MenuManager menuManager = MenuManager.Instance;
			// Taps are ignored silently while the menu is blocked or a purchase is in flight, so
			// repeated presses don't start a second buy.
			if (!menuManager.IsBlocked && m_purchaseBlocker == null && item as Item_Product)
			{
				ShowPurchasingDialogAndBuy (item as Item_Product);
			}
		}
		else if (!(item as Item_ConsumableProduct) && item.currency == Currency.RealMoney
		         && (!item.requiredItem || item.requiredItem.Unlocked)) 
		{
			// Real-money items reach this branch only when any required item is unlocked. A locked
			// item with a locked prerequisite falls through to the dependency branch.
			if (!item.Unlocked) 
			{
				MenuManager menuManager = MenuManager.Instance;
				// This repeats ShowPurchasingDialogAndBuy inline, but pushes through the
				// pushMethod argument instead of OnPushDialogue.
				if (!menuManager.IsBlocked && m_purchaseBlocker == null) 
				{
					Locale locale = LocaleManager.Instance.locale;

					if (!StoreManager.Instance.IsBillingSupported) 
					{
						Dialogue newDialogue = TransformUtils.Instantiate (menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
						newDialogue.transform.localScale = Vector3.one;
						newDialogue.Setup (locale.Localise ("GUI_SORRY"), locale.Localise ("GUI_IAP_NOT_AVAILABLE"), locale.Localise ("GUI_OK"), () => {
							menuManager.PopDialogue ();
							Destroy (newDialogue.gameObject);
						}, null, null);

						if (!pushMethod (newDialogue)) {
							Destroy (newDialogue.gameObject);
						}

						SoundManager.Instance.PlayRandomSound (m_purchaseFailSounds);
						return;
					}

					// show temp dialog, need to wait for async success or failure of purchase
					if (!StoreManager.Instance.CanPurchaseItem (item)) {
						Dialogue newDialogue = TransformUtils.Instantiate (menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
						newDialogue.transform.localScale = Vector3.one;
						newDialogue.Setup (locale.Localise ("GUI_SORRY"), locale.Localise ("GUI_PURCHASE_NOT_AVAILABLE"), locale.Localise ("GUI_OK"), () => {
							menuManager.PopDialogue ();
							Destroy (newDialogue.gameObject);
						}, null, null);

						if (!pushMethod (newDialogue)) {
							Destroy (newDialogue.gameObject);
						}

						SoundManager.Instance.PlayRandomSound (m_purchaseFailSounds);
						return;
					}

					AnalyticsManager.Instance.SendEvent ("StartBuy_" +
					item.ShortProductId,
					ItemManager.Instance.CountPurchasedItems (),
					(char)LevelManager.Instance.CurrentLevel, "Shop", "IAP");

					// show a spinner or something
					m_purchaseBlocker = TransformUtils.Instantiate (menuManager.DefaultBlockingDialogue, menuManager.DialogueRoot);
					m_purchaseBlocker.name = "ProcessingPurchase";
					m_purchaseBlocker.transform.localScale = Vector3.one;
					m_purchaseBlocker.Setup (locale.Localise ("GUI_PURCHASE_PROCESSING"), locale.Localise ("GUI_PURCHASE_PROCESSING_DESC"), null, null);
					// prevent user from interracting (no back if we can ignore onFocus) Probably easier just to push dialogue w/ blocker panel
					if (!pushMethod (m_purchaseBlocker)) {
						Destroy (m_purchaseBlocker.gameObject);
						m_purchaseBlocker = null;
					} else {
						m_purchaseItem = m_shopItem;
						ItemManager.Instance.BuyItem (item);
					}
				}
			} 
			else
			{
				// An owned but uncached item is not selected, yet the panel still redraws, and the
				// setter then labels it Download.
				if (item.IsCached)
				{
					m_shopItem.ItemSet.SelectItem (m_shopItem.SetIndex, true);
					
					AnalyticsManager.Instance.SendEvent ("Equip_" + item.name,
					                                    ItemManager.Instance.CountPurchasedItems (),
					                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "Item");

					SoundManager.Instance.PlayRandomSound (m_purchaseSounds);
				}
				
				// event is cached! cannot update so must re-create event with updated info
				ShopItem = m_shopItem;
				m_shopItem.Item = m_shopItem.Item;
			}
		} 
		else if (item.Unlocked)
		{
			if (item.IsCached)
			{
				m_shopItem.ItemSet.SelectItem (m_shopItem.SetIndex, true);
				
				AnalyticsManager.Instance.SendEvent ("Equip_" + item.name,
				                                    ItemManager.Instance.CountPurchasedItems (),
				                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "Item");

				SoundManager.Instance.PlayRandomSound (m_purchaseSounds);
			}
			
			// event is cached! cannot update so must re-create event with updated info
			ShopItem = m_shopItem;
			m_shopItem.Item = m_shopItem.Item;
		}
		else if (item.requiredItem && !item.requiredItem.Unlocked )
		{
			Debug.Log(item.requiredItem);
			MenuManager menuManager = MenuManager.Instance;
			Locale locale = LocaleManager.Instance.locale;
			// View in store opens the required item in the shop and then pops this dialogue.
			// Cancel passes no action.
			System.Action doOK = () =>
			{
				m_shopMenu.PushItem(item.requiredItem);
				menuManager.PopDialogue();
			};
			Dialogue newDialogue = TransformUtils.Instantiate(menuManager.DefaultTwoButtonDialogue, menuManager.DialogueRoot);
			newDialogue.name = "Store_ItemDependancy";
			newDialogue.transform.localScale = Vector3.one;
			newDialogue.Setup(string.Format(locale.Localise("GUI_ITEM_LOCKED"), locale.Localise(item.displayName)), 
				string.Format(locale.Localise("GUI_ITEM_LOCKED_DEPENDENCY_DESC"), locale.Localise(item.requiredItem.displayName), locale.Localise(item.displayName)), 
				locale.Localise("GUI_VIEW_IN_STORE"), doOK, locale.Localise("GUI_CANCEL"), null);
			// Pushed straight through MenuManager, not through pushMethod.
			if (!menuManager.Push(newDialogue))
			{
				Destroy(newDialogue.gameObject);
			}
			
			SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
		}
		else
		{
			// The item is affordable when its cost is at most the balance. For example, a cost of
			// 500 with 500 held succeeds and leaves 0.
			bool canAfford = item.CurrentCostInfo.cost <= GameState.GetCurrencyCount(item.CurrentCostInfo.currency);

			if (canAfford)
			{
				item.Activate();

				// The cost is read before RefreshCurrentCost runs, so the amount deducted is the
				// price that was shown. The deduction is done by incrementing with its negative.
				GameState.IncrementCurrencyCount(item.CurrentCostInfo.currency, -item.CurrentCostInfo.cost);
				item.RefreshCurrentCost();

				// select only after item is bought, or else it will recache a unactive item  p.s selecteitem cannot handle index 0
			
				m_shopItem.ItemSet.SelectItem(m_shopItem.SetIndex, true);

				SoundManager.Instance.PlayRandomSound(m_purchaseSounds);
				SoundManager.Instance.PlayRandomSound(m_purchaseSoundEffects);

				//----BuyCurrency----
				string currencyKey = item.CurrentCostInfo.currency.ToString() + "_pack_bought";
				// BuyItemRespose sets this per-currency flag to 1 when a discrete pack of that
				// currency is bought. The first in-game spend of that currency afterwards sends
				// the FirstBuyWithCurrencyPack event and resets the flag to 0; later spends send
				// Buy.
				if (PlayerPrefs.GetInt(currencyKey, 0) == 1)
				{
					AnalyticsManager.Instance.SendEvent("FirstBuyWithCurrencyPack_" + item.name,
					                                    ItemManager.Instance.CountPurchasedItems(),(char)LevelManager.Instance.CurrentLevel, "Shop", "Item");
					PlayerPrefs.SetInt(currencyKey, 0);
				}
				else
				{
					AnalyticsManager.Instance.SendEvent("Buy_" + item.name,
					                                    ItemManager.Instance.CountPurchasedItems(),(char)LevelManager.Instance.CurrentLevel, "Shop", "Item");
				}
				//-------------------

				if(OnItemPurchased != null)
				{
					OnItemPurchased(item, true);
				}

				// The save happens after OnItemPurchased listeners have run and before the panel
				// redraws.
				GameState.Save();

				// event is cached! cannot update so must re-create event with updated info
				this.ShopItem = m_shopItem;
				m_shopItem.Item = m_shopItem.Item;

				m_prizeListButtonTransition.SetAutoHide();

				// A mystery chest opens the chest panel with input blocked.
				// OnMysteryChestTransitionFinish unblocks input and unsubscribes itself when the
				// panel closes.
				if (item as Item_ConsumableMysteryChest)
				{
					BlockInput(true);
					m_mysteryChestPanel.Open();
					m_mysteryChestPanel.onClose += OnMysteryChestTransitionFinish;
					m_imageTransition.SetAutoHide();
				}

				// A skip-mission item plays the achievement panel and hides the currency banners.
				// OnLevelUpTransitionFinish restores them and removes itself from onFinish.
				if (item as Item_SkipMission)
				{
					m_achievementPanel.onFinish += OnLevelUpTransitionFinish;
					m_achievementPanel.Show();
					BlockInput(true);

					foreach (Transition banner in m_currencyBannerTransitions)
					{
						banner.SetAutoHide();
					}
				}
			}
			else
			{
				Item_CurrencyPack currencyPackItem = null;

				AnalyticsManager.Instance.SendEvent("CantAfford_" + item.name,
				                                    ItemManager.Instance.CountPurchasedItems(),
				                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "Item");

				MenuManager menuManager = MenuManager.Instance;
				// When m_currencyItemSets is unset or the menu is blocked, the only effect of a
				// failed attempt is the CantAfford analytics event.
				if (m_currencyItemSets != null && !menuManager.IsBlocked)
				{
					// Here cost holds the shortfall, not the price. For example, a price of 300
					// with 120 held gives 180, and that number appears in the dialogue text.
					int cost = item.CurrentCostInfo.cost - GameState.GetCurrencyCount(item.CurrentCostInfo.currency);
					// Sets are scanned in configured order, and the scan stops after the first set
					// that holds any usable pack for this currency. Within that set the lowest
					// platform cost wins, and because the comparison uses >=, a later pack of
					// equal cost replaces an earlier one.
					for (int i = 0; i < m_currencyItemSets.Length; ++i)
					{
						ItemSet currencyItemSet = ItemManager.Instance.GetItemSet(m_currencyItemSets[i]);
						if (currencyItemSet != null && currencyItemSet.items != null)
						{
							for( int j = 0; j < currencyItemSet.items.Length; ++j)
							{
								Item_CurrencyPackDiscrete pack = currencyItemSet.items[j] as Item_CurrencyPackDiscrete;
								if (pack != null
								    && pack.CurrencyPackCurrency == item.CurrentCostInfo.currency
								    && pack.IsPlatformCanUse())
								{
									if (currencyPackItem == null)
										currencyPackItem = pack;
									else if (currencyPackItem.GetPlatformCost() >= pack.GetPlatformCost()) 
									{
										currencyPackItem = pack;
									}
								}
							}
						}

						if (currencyPackItem)
						{
							break;
						}
					}


					SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);

					Locale locale = LocaleManager.Instance.locale;

					// The title uses the currency key for count 2, while the body uses the key for
					// the shortfall count.
					string currencyLocl = locale.Localise(CurrencyHelper.GetLanguageKey(item.CurrentCostInfo.currency, 2));
					string missCurrencyTitleLocl = locale.Localise(CurrencyHelper.GetLanguageKey(item.CurrentCostInfo.currency, cost));
					
					string missCurrencyTitle = string.Format(locale.Localise("GUI_NOTENOUGH_CURRENCY"), currencyLocl);

					Dialogue newDialogue = null;

					// With no pack, or a real-money pack while billing is unsupported, no store
					// link is offered. Token currencies get a picture dialogue with that token's
					// sprite, whose Go pops the dialogue and opens the mystery chest menu; any
					// other currency gets a plain OK dialogue.
					if (currencyPackItem == null || (currencyPackItem.currency == Currency.RealMoney && !StoreManager.Instance.IsBillingSupported))
					{
						if(item.CurrentCostInfo.currency == Currency.CharacterToken0
							|| item.CurrentCostInfo.currency == Currency.CharacterToken1
							|| item.CurrentCostInfo.currency == Currency.CharacterToken2
							|| item.CurrentCostInfo.currency == Currency.CharacterToken3)
						{
							string spriteName = string.Empty;
							if(item.CurrentCostInfo.currency == Currency.CharacterToken0)
							{
								spriteName = "gui_character_token_0";
							}
							else if(item.CurrentCostInfo.currency == Currency.CharacterToken1)
							{
								spriteName = "gui_character_token_1";
							}
							else if(item.CurrentCostInfo.currency == Currency.CharacterToken2)
							{
								spriteName = "gui_character_token_2";
							}
							else if(item.CurrentCostInfo.currency == Currency.CharacterToken3)
							{
								spriteName = "gui_character_token_3";
							}

							newDialogue = TransformUtils.Instantiate(menuManager.DefaultTwoWithPicButtonDialogue, menuManager.DialogueRoot);
							newDialogue.Setup(locale.Localise("PUSH_TITLE"),
						                  locale.Localise("PUSH_DESC1"),
						                  locale.Localise("GUI_GO"),
						                  () =>
							{	
								menuManager.PopDialogue();
								GotoMysteryBox();
							},
						                  locale.Localise("GUI_CANCEL"),
						                  () =>
							{	
								menuManager.PopDialogue();
							},
						                  spriteName);
						}
						else
						{
							newDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
							newDialogue.Setup(missCurrencyTitle,
		                                  string.Format(locale.Localise("GUI_NOTENOUGH_CURRENCY_DESC"), cost, missCurrencyTitleLocl), 
		                                  locale.Localise("GUI_OK"), null, null, null);
						}


					}
					else
					{
						// Otherwise View in store opens the chosen pack in the shop and pops the
						// dialogue.
						newDialogue = TransformUtils.Instantiate(menuManager.DefaultTwoButtonDialogue, menuManager.DialogueRoot);
						
						newDialogue.Setup(missCurrencyTitle,
					                  string.Format(locale.Localise("GUI_NOTENOUGH_CURRENCY_IAP_DESC"),
					              cost, missCurrencyTitleLocl),
					                  locale.Localise("GUI_VIEW_IN_STORE"),
					                  () =>
						{
							m_shopMenu.PushItem(currencyPackItem);
							menuManager.PopDialogue();
						},
					                  locale.Localise("GUI_CANCEL"),
					                  null);
					}
					

					// The name is built from the currency enum's text, whichever dialogue was
					// chosen.
					newDialogue.name = "NotEnough" + item.CurrentCostInfo.currency;
					newDialogue.transform.localScale = Vector3.one;
					if (!pushMethod (newDialogue)) 
					{
						Destroy (newDialogue.gameObject);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pushes the mystery chest menu held by SkiGameManager; Push's result is not checked.
	/// </summary>
	private void GotoMysteryBox()
	{
		MenuManager.Instance.Push(SkiGameManager.Instance.mysteryChestMenu);
	}

	/// <summary>
	/// Handles every purchase result broadcast by ItemManager. shouldHandleResult is true only when
	/// a purchase started here for this same item is pending and its blocker is set; only then does
	/// the panel send success analytics, redraw, select the item and show its own dialogue.
	/// Activation, gift unlocks, PurchaseDialogManager dialogues, saving and OnItemPurchased run
	/// for every result.
	/// </summary>
	private void BuyItemRespose(Item item, bool success, string error)
	{
		bool shouldHandleResult = m_purchaseItem != null && item == m_purchaseItem.Item && m_purchaseBlocker != null;

		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		// A blocker that is not on top is only logged, and handling continues.
		if (shouldHandleResult && menuManager.CurrentDialogue() != m_purchaseBlocker)
		{
			Debug.LogError("Purchase blocker not top of stack, bad things");
		}
		
		if (success)
		{
			// Activation and gift unlocks run for any successful purchase, even one this panel did
			// not start.
			item.Activate();
			DealWithGiftUnlockRelate(item);

			string purchaseMessageKey;
			if (item is Item_CurrencyPackDiscrete)
			{
				// Sets the flag that the in-game-currency path checks to send its first-buy event.
				PlayerPrefs.SetInt(((item as Item_CurrencyPackDiscrete).CurrencyPackCurrency.ToString() + "_pack_bought"), 1);
				purchaseMessageKey = "GUI_PURCHASE_COMPLETE_CURRENCY";
			}
			else
			{
				purchaseMessageKey = "GUI_PURCHASE_COMPLETE";
			}

			
			if (shouldHandleResult)
			{
				AnalyticsManager.Instance.SendEvent("BuySuccess_" +
				                                    item.ShortProductId,
				                                    ItemManager.Instance.CountPurchasedItems(),
				                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "IAP");

				
				Debug.Log ("m_purchaseItem   "+m_purchaseItem+"   m_shopItem  "+ m_shopItem +"    m_purchaseItem == m_shopIte  " + (m_purchaseItem == m_shopItem) );

				// The panel redraws only if it still shows the item that was bought. Selection
				// uses m_purchaseItem, so the bought item is equipped even after the player moved
				// to another item.
				if (m_purchaseItem == m_shopItem )
				{

					ShopItem = m_shopItem;
					m_shopItem.Item = m_shopItem.Item;
				}

				m_purchaseItem.ItemSet.SelectItem(m_purchaseItem.SetIndex, true);
				m_shopMenu.UpdateOtherItem ();
				// The panel's own success dialogue replaces the top dialogue, which is meant to be
				// the blocker.
				HideAndShowPurchaseSuccessDialog(purchaseMessageKey, item);
	
			}

			if( item is Item_TenMysteryBox)
			{
				((MysteryChestMenu)SkiGameManager.Instance.mysteryChestMenu).RefreshContainers();
				SoundManager.Instance.PlayRandomSound(m_purchaseSoundEffects);
			}


			// Called on every success, in addition to the panel's own dialogue when
			// shouldHandleResult holds.
			PurchaseDialogManager.Instance.TryHideAndShowPurchaseSuccessDialog(purchaseMessageKey,item); 
			GameState.Save();
		}
		else
		{
			if (item)
			{
				AnalyticsManager.Instance.SendEvent("BuyFail_" +
				                                    item.ShortProductId,
				                                    ItemManager.Instance.CountPurchasedItems(),
				                                    (char)LevelManager.Instance.CurrentLevel, "Shop", "IAP");
			}
			
			// The store's error string is not shown; a fixed localised message is used instead.
			string errorText = locale.GetLocalisedString("GUI_PURCHASE_ERROR_TRY");
			if (shouldHandleResult)
			{
				HideAndShowPurchaseFailDialog(errorText);
			}

			PurchaseDialogManager.Instance.TryHideAndShowPurchaseFailDialog (errorText);
		}
		
		// Cleared after every response, so a later unrelated result can't match the old purchase.
		// m_purchaseBlocker is not reset here.
		m_purchaseItem = null;
		if(OnItemPurchased != null)
		{
			OnItemPurchased(item, success);
		}
	} 

	/// <summary>
	/// After buying a Slope or gift, copies the unlocked state of four named slopes onto the
	/// matching combination items in the giftbag set. It then unlocks one map gift when both the
	/// ice kingdom and mystery mountain combinations are unlocked, and the other when both fire
	/// kingdom and dungeon are. Only unlocks are written, never relocks, and the last giftbag item
	/// of each type wins. For a coin doubler, the adventure gift unlocks once the named costume
	/// skin and the doubler are both unlocked.
	/// </summary>
	void DealWithGiftUnlockRelate(Item itemBuy)
	{
		if (itemBuy is Slope || itemBuy is Item_Gift)
		{
			Item_Slope_Combination_Icekingdom icekingdom = null;
			Item_Slope_Combination_Mysterymountains mysterymountains = null;
			Item_Slope_Combination_Firekingdom firekingdom = null;
			Item_Slope_Combination_Dungeon dungeon = null;


			Item_MapGift itemGift0 = null;
			Item_MapGift2 mapgift2 = null;

			ItemSet itemSetGiftBag = ItemManager.Instance.GetItemSet("giftbag");

			foreach(Item it in itemSetGiftBag.items)
			{
				if (it is Item_MapGift)
				{
					itemGift0 = it as Item_MapGift;
				}
				else if (it is Item_MapGift2)
				{
					mapgift2 = it as Item_MapGift2;
				}
				else if (it is Item_Slope_Combination_Icekingdom)
				{
					icekingdom = it as Item_Slope_Combination_Icekingdom;
				}
				else if(it is Item_Slope_Combination_Mysterymountains)
				{
					mysterymountains = it as Item_Slope_Combination_Mysterymountains;
				}
				else if (it is Item_Slope_Combination_Firekingdom)
				{
					firekingdom = it as Item_Slope_Combination_Firekingdom;
				}
				else if (it is Item_Slope_Combination_Dungeon)
				{
					dungeon = it as Item_Slope_Combination_Dungeon;
				}
			}

			ItemSet itemSetSlope = ItemManager.Instance.GetItemSet("slope");
			foreach (Item item in itemSetSlope.items)
			{
				if (item.name == "Slope_IceKingdom" && item.Unlocked )
				{
					if(icekingdom != null) icekingdom.Unlocked = true;
				}

				if (item.name == "Slope_MysteryMountain" && item.Unlocked) 
				{
					if(mysterymountains != null) mysterymountains.Unlocked = true;
				}

				if (item.name == "Slope_FireKingdom" && item.Unlocked )
				{
					if(firekingdom != null) firekingdom.Unlocked = true;
				}

				if (item.name == "Slope_Dungeon" && item.Unlocked) 
				{
					if(dungeon != null) dungeon.Unlocked = true;
				}
			}

			if (icekingdom.Unlocked && mysterymountains.Unlocked && itemGift0 != null )
			{
				itemGift0.Unlocked = true;
			}

			if (firekingdom.Unlocked && dungeon.Unlocked && mapgift2 != null )
			{
				mapgift2.Unlocked = true;
			}
		}

		if (itemBuy is Item_CoinDoubler)
		{
			Item_GiftAdventure itemGift1 = null;

			ItemSet itemSetGiftBag = ItemManager.Instance.GetItemSet("giftbag");
			foreach(Item it in itemSetGiftBag.items)
			{
				if(it is Item_GiftAdventure)
				{
					itemGift1 = it as Item_GiftAdventure;
				}
			}

			ItemSet itemSetCostume = ItemManager.Instance.GetItemSet("costume");
			foreach (Item it in itemSetCostume.items)
			{
				if (it is Item_Skin && it.name == "Costume_Finn_prince" )
				{
					if ( it.Unlocked && itemGift1 != null && itemBuy.Unlocked)
					{
						itemGift1.Unlocked = true;
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Plays the success effect and builds a one-button dialogue with the product's localised name
	/// formatted into the message key. It replaces the top dialogue through
	/// EnsurePopAndPushDialogue, and OK pops it and reports true through
	/// OnPurchaseResponseComplete.
	/// </summary>
	public void HideAndShowPurchaseSuccessDialog(string purchaseMessageKey,Item_Product product)
	{
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		SoundManager.Instance.PlayRandomSound(m_purchaseSoundEffects);
		Dialogue purchaseCompleteDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
		System.Action doOk = () =>
		{
			menuManager.PopDialogue();
			if (OnPurchaseResponseComplete != null)
			{
				OnPurchaseResponseComplete(true);
			}
		};
		purchaseCompleteDialogue.Setup(locale.Localise("GUI_PURCHASE_SUCCESS"), string.Format(locale.Localise(purchaseMessageKey), locale.Localise(product.displayName)), locale.Localise("GUI_OK"),
		                               doOk, null, null);
		purchaseCompleteDialogue.transform.localScale = Vector3.one;
		
		MenuManager.Instance.EnsurePopAndPushDialogue(purchaseCompleteDialogue);
	}

	/// <summary>
	/// Same as the Item_Product overload. BuyItemRespose's call resolves here because its argument
	/// is typed Item.
	/// </summary>
	public void HideAndShowPurchaseSuccessDialog(string purchaseMessageKey,Item item)
	{
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		SoundManager.Instance.PlayRandomSound(m_purchaseSoundEffects);
		Dialogue purchaseCompleteDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
		System.Action doOk = () =>
		{
			menuManager.PopDialogue();
			if (OnPurchaseResponseComplete != null)
			{
				OnPurchaseResponseComplete(true);
			}
		};
		purchaseCompleteDialogue.Setup(locale.Localise("GUI_PURCHASE_SUCCESS"), string.Format(locale.Localise(purchaseMessageKey), locale.Localise(item.displayName)), locale.Localise("GUI_OK"),
		                               doOk, null, null);
		purchaseCompleteDialogue.transform.localScale = Vector3.one;
		
		MenuManager.Instance.EnsurePopAndPushDialogue(purchaseCompleteDialogue);
	}
	
	/// <summary>
	/// Failure counterpart of the success dialogues: shows the given text unchanged, plays a fail
	/// sound, and OK reports false.
	/// </summary>
	public void HideAndShowPurchaseFailDialog(string error)
	{
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		SoundManager.Instance.PlayRandomSound(m_purchaseFailSounds);
		Dialogue purchaseErrorDialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
		System.Action doOk = () =>
		{
			menuManager.PopDialogue();
			if (OnPurchaseResponseComplete != null)
			{
				OnPurchaseResponseComplete(false);
			}
		};
		purchaseErrorDialogue.Setup(locale.Localise("GUI_PURCHASE_ERROR"), error, locale.Localise("GUI_OK"), doOk, null, null);
		purchaseErrorDialogue.transform.localScale = Vector3.one;
		
		MenuManager.Instance.EnsurePopAndPushDialogue(purchaseErrorDialogue);
	}

	/// <summary>
	/// Undoes the skip-mission sequence: it unblocks input, brings back the banners and resets the
	/// achievement panel. It removes itself from onFinish so the next skip subscribes only once,
	/// then redraws the item and the menu.
	/// </summary>
	void OnLevelUpTransitionFinish()
	{
		BlockInput(false);
		foreach (Transition banner in m_currencyBannerTransitions)
		{
			banner.SetAutoShow();
		}

		m_achievementPanel.Hide();
		m_achievementPanel.achievementList.Show();
		m_achievementPanel.rankTransition.SetAutoShow();
		m_achievementPanel.onFinish -= OnLevelUpTransitionFinish;

		m_shopItem.Item = m_shopItem.Item;
		m_shopMenu.Refresh();
	}

	/// <summary>
	/// Undoes the chest sequence: it unblocks input, shows the image and prize-list button again,
	/// and removes itself from onClose before refreshing the menu.
	/// </summary>
	void OnMysteryChestTransitionFinish()
	{
		BlockInput(false);
		m_imageTransition.SetAutoShow();
		m_mysteryChestPanel.onClose -= OnMysteryChestTransitionFinish;
		m_prizeListButtonTransition.SetAutoShow();

		m_shopMenu.Refresh();
	}

	/// <summary>
	/// Blocks the shop menu and disables the action button together. Unblocking re-enables the
	/// button whatever state the setter last chose for the item.
	/// </summary>
	private void BlockInput(bool tf)
	{
		m_shopMenu.BlockInput(tf);
    	m_actionButton.isEnabled = !tf;
	}

	/// <summary>
	/// Shows the prize list only for a mystery chest whose consumable is a MysteryContainer, and
	/// returns silently otherwise. HidePrizeList or Back reverses it.
	/// </summary>
	private void ShowPrizeList()
	{
		if(m_shopItem.Item == null)
			return;

		Item_ConsumableMysteryChest itemMysteryChest = m_shopItem.Item as Item_ConsumableMysteryChest;
		if(itemMysteryChest == null || itemMysteryChest.consumable == null)
			return;
		MysteryContainer mysteryConsumable = itemMysteryChest.consumable as MysteryContainer;
		if(mysteryConsumable == null)
			return;

		BlockInput(true);
		m_prizeList.Show(mysteryConsumable);
	}

	public void HidePrizeList()
	{
		BlockInput(false);
		m_prizeList.Hide();
	}

	/// <summary>
	/// Consumes a back press only to close an open prize list. Returning false leaves the press to
	/// the caller.
	/// </summary>
	public bool Back()
	{
		if(m_prizeList.IsShowing)
		{
			HidePrizeList();
			return true;
		}
		return false;
	}

    [SerializeField]
    private ShopMenu m_shopMenu;
    /// <summary>
    /// Names of item sets searched in order for a currency pack to offer when the player can't
    /// afford an item.
    /// </summary>
    [SerializeField]
    private string[] m_currencyItemSets;
    [SerializeField]
    private UITexture m_itemImage;
    [SerializeField]
    private UILabel m_itemDescription;
    [SerializeField]
    private UILabel m_consumeableCount;
    [SerializeField]
    private UIGrid m_achievementStarGrid;
    [SerializeField]
    private UISprite m_achievementStarPrefab;
    [SerializeField]
    private string m_filledStarSprite;
    [SerializeField]
    private string m_emptyStarSprite;

    [SerializeField]
    private UIButton m_actionButton;
    [SerializeField]
    private UILabel m_actionButtonLabel;
	[SerializeField]
	private UIButton m_restoreButton;
	[SerializeField]
	private AchievementSummaryPanel m_achievementPanel;
	[SerializeField]
	private Transition m_imageTransition;
	[SerializeField]
	private MysteryChestPanel m_mysteryChestPanel;
	[SerializeField]
	private CharacterTokenHelp m_characterTokenHelp;
	[SerializeField]
	private Transition m_prizeListButtonTransition;
	[SerializeField]
	private MysteryPrizeList m_prizeList;
	/// <summary>
	/// Hidden while a skip-mission item plays and shown again in OnLevelUpTransitionFinish.
	/// </summary>
	[SerializeField]
	private Transition[] m_currencyBannerTransitions;
	/// <summary>
	/// Purchase sounds play on equip and on in-game purchases. The effects play on in-game
	/// purchases, real-money success dialogues and ten-box purchases, and the fail sounds play on
	/// every refusal or error.
	/// </summary>
	[SerializeField]
	private Sound[] m_purchaseSounds;
	[SerializeField]
	private Sound[] m_purchaseSoundEffects;
	[SerializeField]
	private Sound[] m_purchaseFailSounds;
	[SerializeField]
	private GameObject m_fx_flare;
	[SerializeField]
	private GameObject deleteAdObj;

	/// <summary>
	/// The item on show; written only by the ShopItem setter.
	/// </summary>
	private ShopItem m_shopItem;
	/// <summary>
	/// Name of the icon texture now loaded, compared to skip reloading the same icon.
	/// </summary>
	private string m_currentIconName;
	private List<UISprite> m_instantiatedAchievementStars = new List<UISprite>();
	/// <summary>
	/// Set while a real-money purchase's blocking dialogue is up; cleared here only when its push
	/// fails.
	/// </summary>
	private Dialogue m_purchaseBlocker;
	/// <summary>
	/// The ShopItem being bought, set when the blocker is pushed and cleared at the end of every
	/// BuyItemRespose call.
	/// </summary>
	private ShopItem m_purchaseItem;
}
