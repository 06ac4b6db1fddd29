/*
 * Shows the starting-skier picker and turns a tap on a skier into a selection, a purchase or a
 * redirect to the slope shop. The first OnOpen builds a grid of buttons from the "starting_skier"
 * item set and wires each one to OnItemSelected. An unlocked skier becomes the selected item. A
 * locked one opens a dialogue: if the skier's slope is still locked, the dialogue leads to
 * GoToBuyMap, and otherwise it offers UnlockFriends. UnlockFriends checks the balance, activates
 * and selects the item, takes the cost, logs analytics and saves. Every change of selection ends
 * in RefreshButtons so each button redraws its state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class StartingSkierMenu : Menu
{
	[SerializeField] private ShopMenu shopMenu;
	[SerializeField] private MainMenu mainMenu;

	[SerializeField] private int itemsPerRow = 5;
	[SerializeField] private Transform skierSelectionButtons;
	[SerializeField] private StartingSkierButton startingSkierButtonPrefab;
	[SerializeField] private Vector3 offset;
	[SerializeField] private Vector3 itemOffset;
	[SerializeField] private Vector3 rowOffset;
    /// <summary>
    /// Keeps CreateButtons from instantiating buttons again, because OnOpen calls it every time the
    /// menu opens.
    /// </summary>
    private bool m_buttonsLoaded = false;

	private ItemSet startingSkiers;
	private List<StartingSkierButton> buttons;


	public override void Awake()
	{
		base.Awake();

		// Created empty in Awake so RefreshButtons can loop over it before any button exists;
		// CreateButtons fills it.
		buttons = new List<StartingSkierButton>();
	}

	private void CreateButtons()
	{
        if (m_buttonsLoaded == true)
            return;
        
		startingSkiers = ItemManager.Instance.GetItemSet("starting_skier");

		int x = 0;
		int y = 0;
		foreach (Item item in startingSkiers.items)
		{
			StartingSkierButton button = TransformUtils.Instantiate(
				startingSkierButtonPrefab, skierSelectionButtons, TransformUtils.LocalSpaceMode.Ignore
			);

			button.StartingSkier = item as StartingSkier;
			button.transform.localScale = Vector3.one;
			// x is the column and y the row, so with 5 per row the seventh skier (index 6) gets
			// x=1, y=1 and sits at offset + itemOffset + rowOffset, nudged by a random point up to
			// 5 units away, which makes each build look slightly loose.
			button.transform.localPosition = offset + (itemOffset * x) + (rowOffset * y) + UnityEngine.Random.onUnitSphere * 5f;
			// Adds a random tilt between -5 and 5 degrees around the z axis, so the buttons look
			// scattered.
			button.transform.localEulerAngles = Vector3.forward * UnityEngine.Random.Range(-5f, 5f);

			// Assigns the delegate rather than adding to it, so this handler replaces any earlier
			// one the prefab had.
			button.OnItemSelected = OnItemSelected;
			buttons.Add(button);

			x++;
			// A row holds itemsPerRow buttons; with 5, x runs 0 to 4 before wrapping.
			if (x >= itemsPerRow)
			{
				x = 0;
				y++;
			}
		}
        m_buttonsLoaded = true;
        // Runs only once, behind the same guard, so OnCharacterSelected is added a single time to
        // each character button in the list at that moment.
        foreach (StartingCharacterButton itemButton in StartingCharacterButton.characterButtons)
        {
            itemButton.OnItemSelected+=OnCharacterSelected;
        }
	}
    void OnCharacterSelected (Item item)
    {
        RefreshButtons ();
    }

	void OnItemSelected (Item item)
	{
        Debug.Log (item.name);
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		Locale locale = LocaleManager.Instance.locale;

		// Leaves quietly if a singleton or the shop reference is missing, before any dialogue is
		// made.
		if (!menuManager || !itemManager || !shopMenu)
			return;


		if (item.Unlocked)
		{
			itemManager.GetItemSet("starting_skier").SelectItem(item);
			RefreshButtons();

			SoundManager.Instance.PlaySound(item.selectSound);
		}
		else
		{

			// Each lookup returns null when the slope set has no item with that name.
			Item startingSlope_ice = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_IceKingdom");
			Item startingSlope_warthog = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_MysteryMountain");
			Item startingSlope_fire = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_FireKingdom");
			Item startingSlope_dungeon = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_Dungeon");

			// One dialogue is made up front; both branches below fill it in and push it.
			DialogueFriends dialogue = TransformUtils.Instantiate(
				menuManager.DefaultThreeButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore
			) as DialogueFriends;
			dialogue.transform.localScale = Vector3.one;
			dialogue.name = "StartingSkierLocked";

			// A skier is blocked by a slope when it belongs to that slope's group and the slope is
			// still locked; for example StartingSkier_Bear with Slope_MysteryMountain locked takes
			// this branch, and the GO button leads to the shop.
			if (((item.name == "StartingSkier_Penguin" || item.name == "StartingSkier_IceBull") && !startingSlope_ice.Unlocked) ||
                ((item.name == "StartingSkier_Warthog" || item.name == "StartingSkier_Bear") && !startingSlope_warthog.Unlocked) ||
                ((item.name == "StartingSkier_FlameGuard" || item.name == "StartingSkier_Flambit") && !startingSlope_fire.Unlocked) ||
                ((item.name == "StartingSkier_Skeleton" || item.name == "StartingSkier_Bugbear" || item.name == "StartingSkier_Skelewolf") && !startingSlope_dungeon.Unlocked))
            {
				dialogue.Setup(
                    string.Format(locale.Localise("GUI_ITEM_LOCKED"), locale.Localise(item.displayName)),
					string.Format(locale.Localise("GUI_ITEM_LOCKED_DEPENDENCY_DESC"), locale.Localise(item.requiredItem.displayName), locale.Localise(item.displayName)),
					locale.Localise("GUI_GO"),
					() => {
						menuManager.PopDialogue();
						GoToBuyMap(shopMenu, item);	
					},
					locale.Localise("GUI_CANCEL"),
					() => {
						OnClickBack();
					}
				);

				// Push can refuse the dialogue; it is then destroyed so no orphan stays under
				// DialogueRoot.
				if (!menuManager.Push(dialogue))
					GameObject.Destroy(dialogue.gameObject);
            }
            else{
			
				// The Coin and Gem offers differ only in the currency label placed into the price
				// text; CharacterToken2 shows a fixed text with no price.
				if (item.currency == Currency.Coin)
				{
					dialogue.Setup(
						locale.Localise("UNLOCK_FRIENDS"),
						string.Format(locale.Localise("TEXT_TO_UNLOCK"), item.CurrentCostInfo.cost, locale.Localise("SHOP_COIN"), locale.Localise(item.displayName)),
						locale.Localise("TEXT_TO_UNLOCK_OK"),
						() => {
							UnlockFriends(item);	
						},
						locale.Localise("GUI_CANCEL"),
						() => {
							OnClickBack();
						},
						item.iconTextureName
					);
				}
				else
					if(item.currency == Currency.Gem)
				{
					dialogue.Setup(
						locale.Localise("UNLOCK_FRIENDS"),
                        string.Format(locale.Localise("TEXT_TO_UNLOCK"), item.CurrentCostInfo.cost, locale.Localise("SHOP_GEM"), locale.Localise(item.displayName)),
						locale.Localise("TEXT_TO_UNLOCK_OK"),
						() => {
							UnlockFriends(item);	
						},
						locale.Localise("GUI_CANCEL"),
						() => {
							OnClickBack();
						},
						item.iconTextureName
					);

				}
				else
					if(item.currency == Currency.CharacterToken2)
				{
					dialogue.Setup(
						locale.Localise("ITEM_STARTINGSKIER_RANDOM"),
                        locale.Localise("TEXT_TO_UNLOCK_RANDROM"),
						locale.Localise("TEXT_TO_UNLOCK_OK"),
						() => {
							UnlockFriends(item);	
						},
						locale.Localise("GUI_CANCEL"),
						() => {
							OnClickBack();
						},
						item.iconTextureName
					);

				}

				if (!menuManager.Push(dialogue))
					GameObject.Destroy(dialogue.gameObject);
			}
		}
	}

	public void HidePanel()
	{
		MenuManager menuManager = MenuManager.Instance;
		menuManager.PopDialogue();
	}
	
	/// <summary>
	/// Spends the item's current cost in that cost's own currency, or sends the player to a
	/// suggested purchase when the balance is short.
	/// </summary>
	public  void UnlockFriends(Item item)
	{
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		Locale locale = LocaleManager.Instance.locale;


        if (!menuManager || !itemManager || !shopMenu)
            return;

        // For example, a cost of 500 coins with 600 held passes, and the balance ends at 100.
        if (item.CurrentCostInfo.cost <= GameState.GetCurrencyCount(item.CurrentCostInfo.currency))
        {
            // Closes the confirmation dialogue before the state changes, so the refreshed buttons
            // show on the menu.
            MenuManager.Instance.PopDialogue();
            item.Activate();

            itemManager.GetItemSet("starting_skier").SelectItem(item);
            RefreshButtons();
            // The cost is removed as a negative increment. RefreshCurrentCost runs only after
            // this, so the amount taken is the one the dialogue showed.
            GameState.IncrementCurrencyCount(item.CurrentCostInfo.currency, -item.CurrentCostInfo.cost);
            item.RefreshCurrentCost();
            
            // The flag key is built from the currency's enum name. When the flag is 1, this
            // purchase is logged as the first one after a currency pack and the flag is cleared,
            // so later purchases log as plain Buy_ events.
            string currencyKey = item.CurrentCostInfo.currency.ToString() + "_pack_bought";
            if(PlayerPrefs.GetInt(currencyKey, 0)==1)
            {
                AnalyticsManager.Instance.SendEvent("FirstBuyWithCurrencyPack_" + item.name, ItemManager.Instance.CountPurchasedItems(), LevelManager.Instance.CurrentLevel, "Shop", "Item");
                PlayerPrefs.SetInt(currencyKey, 0);
            }
            else
            {
                AnalyticsManager.Instance.SendEvent("Buy_" + item.name, ItemManager.Instance.CountPurchasedItems(), LevelManager.Instance.CurrentLevel, "Shop", "Item");
            }
            
            // Saves right after the balance and unlock change.
            GameState.Save();
        }
        else
        {
            SuggestBuyProduct.Instance.CheckShowBuyDialogue(item, shopMenu);
        }
       
        
    }

    /// <summary>
    /// Opens the shop and pushes the slope that unlocks the skier's group; a skier name outside
    /// these groups only opens the shop.
    /// </summary>
    public void GoToBuyMap(ShopMenu shopMenu, Item item)
    {
        MenuManager menuManager = MenuManager.Instance;
        ItemManager itemManager = ItemManager.Instance;
        Item startingSlope_ice = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_IceKingdom");
        Item startingSlope_warthog = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_MysteryMountain");
        Item startingSlope_fire = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_FireKingdom");
        Item startingSlope_dungeon = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_Dungeon");

        menuManager.Push(shopMenu);
        if (item.name == "StartingSkier_Penguin" || item.name == "StartingSkier_IceBull") 
        {
             shopMenu.PushItem(startingSlope_ice,true);
        }
        else if(item.name == "StartingSkier_Warthog" || item.name == "StartingSkier_Bear")
        {
            shopMenu.PushItem(startingSlope_warthog,true);
        }
        else if(item.name == "StartingSkier_FlameGuard" || item.name == "StartingSkier_Flambit")
        {
            shopMenu.PushItem(startingSlope_fire,true);
        }
        else if(item.name == "StartingSkier_Skeleton" || item.name == "StartingSkier_Bugbear" || item.name == "StartingSkier_Skelewolf")
        {
            shopMenu.PushItem(startingSlope_dungeon,true);
        }

    }

	/// <summary>
	/// Redraws each button from its item's current state; called after any selection or unlock.
	/// </summary>
	private void RefreshButtons()
	{
		for (int i = 0; i < buttons.Count; i++)
			buttons[i].Refresh();
	}


	/// <summary>
	/// CreateButtons does nothing after the first open, so later opens only refresh the existing
	/// buttons and the main menu icons.
	/// </summary>
	public override void OnOpen()
	{
		base.OnOpen();

		CreateButtons();
		RefreshButtons();
        mainMenu.RefreshIcons();
		DailyHintManager.Instance.FinishShowPosition(DailyHint.DailyHintPosition.DailyHint_Starter);
	}

	/// <summary>
	/// Draws a small cyan cross, 0.1 units to each side, at the button root in the editor.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;

		float size = 0.1f;
		Vector3 position = skierSelectionButtons.position;

		Gizmos.DrawLine(position + Vector3.down * size, position + Vector3.up * size);
		Gizmos.DrawLine(position + Vector3.left * size, position + Vector3.right * size);

	}

	/// <summary>
	/// Sets the main menu back to its default state before the base class handles the back step.
	/// </summary>
	public override bool OnBack ()
	{
		MainMenu.Instance.state = MainMenu.State.Default;

        return base.OnBack();
	}

    /// <summary>
    /// Used as the Cancel action in this menu's dialogues; it only removes the top dialogue.
    /// </summary>
    public void OnClickBack()
	{
		MenuManager menuManager = MenuManager.Instance;
		menuManager.PopDialogue();
	}
}
