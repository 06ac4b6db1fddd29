/*
 * Drives the title screen. It mirrors the selected character, starting skier and slope from
 * ItemManager into three icon textures, and it toggles the skier and slope sub-menus on top of
 * itself through MenuManager, tracking which one is open in state. Every open and every toggle
 * re-runs RefreshIcons, which reloads a texture only when the wanted icon name differs from the
 * loaded one. OnOpen also plays the logo once per instance and picks a daily hint, then offers
 * either the once-a-day active-code prompt or the daily claim button. Pressing back here goes to
 * CommonDialogues.ExitGame instead of popping a menu.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class MainMenu : Menu
{
    /// <summary>
    /// Shown automatically on the first OnOpen and hidden by HideLogo two seconds later; on every
    /// later open it is set to auto-hide straight away.
    /// </summary>
    [SerializeField] private Transition logo;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever MainMenu woke last.
    /// </summary>
    public static MainMenu Instance { get; private set; }	
	
    /// <summary>
    /// Records which sub-menu sits above the main menu; the toggle methods read it to choose
    /// between pushing, swapping and backing out.
    /// </summary>
    public enum State
    {
        Default,
        SlopeSelection,
        SkierSelection
    }



    /// <summary>
    /// Per-instance flag, so the logo sequence runs on the first OnOpen of this object only.
    /// </summary>
    bool m_hasSeenLogo = false;

    [SerializeField] private Menu startingSkierMenu;
    [SerializeField] private Menu startingSlopeMenu;

    [SerializeField] private UITexture selectedSkierIcon;
    [SerializeField] private UITexture selectedCharacterIcon;
    public Transition mapGiftButton;
    [SerializeField] private UITexture selectedSlopeIcon;

    /// <summary>
    /// Last items whose icons were applied; comparing against them lets the refresh methods skip
    /// work when the selection has not changed.
    /// </summary>
    Item startingSkierItem;
    Item startingSlopeItem;
    Item startingCharacterItem;

    public State state = State.Default;

    public Vector3 titleCameraOffset;


	
    private bool m_showAD = true;
    private bool autoShowGMG = true;
    /// <summary>
    /// Each key joins a prefix with the local calendar date of NTP.UTCNow in the current culture's
    /// short date pattern. A key written today is therefore absent tomorrow, and a check on it
    /// passes once per local day.
    /// </summary>
    public string TodayGMGKey { get { return "GMG_" + NTP.UTCNow.ToLocalTime().Date.ToString("d"); } }
    public string TodayEvaluateKey { get { return "EVALUATE_" + NTP.UTCNow.ToLocalTime().Date.ToString("d"); } }
    public string TodayActiveCodeKey { get { return "ACTIVECODE_" + NTP.UTCNow.ToLocalTime().Date.ToString("d"); } }
    

    [SerializeField]
    private DailyHint[] m_hints;

	/// <summary>
	/// Static, so it is shared by all instances and stays false for the rest of the process once
	/// ToggleShowMapGift has run.
	/// </summary>
	public static bool m_isFirstClickMapGift=true;


    public override void Awake()
    {
        // Base Awake gathers the child transitions before anything here runs.
        base.Awake();

        Instance = this;
        // Icons are filled in already here so they are correct before the menu is first shown.
        RefreshIcons();

    }

    protected override void Start()
    {
        // Base Start deactivates this object when the menu deactivates on hide and is not
        // instantiated on demand.
        base.Start();

        Normerix1Manager.Instance.DoSynchronizedSound();

        // Repeated in Start, when the scene's Awake calls have run, so a manager that was still
        // unset during Awake is seen now.
        RefreshIcons();

    }

    void OnEnable()
    {

    }


    public void RefreshIcons()
    {
        // The two refreshes are independent; an early return inside RefreshSkierIcon does not skip
        // the slope icon.
        RefreshSlopeIcon();
        RefreshSkierIcon();
    }

    //刷新雪橇图标
    public void RefreshSkierIcon()
    {
        // Does nothing without an ItemManager. The character icon is checked on every call. Its
        // texture is loaded when none is set or when its name differs from the wanted icon name,
        // and the old texture is unloaded through the material first.
        ItemManager itemManager = ItemManager.Instance;
        if (itemManager)
        {
            {
                ItemSet itemSet = itemManager.GetItemSet("character");
                if (itemSet.CurrentItem != null)
                {
                    string characterIconToSet = (itemSet.CurrentItem as Item_Character).iconTextureName;
                    if (selectedCharacterIcon.mainTexture == null)
                    {
                        selectedCharacterIcon.mainTexture = AssetManager.LoadAsset<Texture>(characterIconToSet);
                    }
                    else if (selectedCharacterIcon.mainTexture.name != characterIconToSet)
                    {
                        AssetManager.UnloadTexture(selectedCharacterIcon.material);
                        selectedCharacterIcon.mainTexture = AssetManager.LoadAsset<Texture>(characterIconToSet);
                    }
                }
            }


            // Re-activated on every call so that a skier icon hidden for the default item
            // reappears. Example with items A, B, C and defaultIndex 0: choosing B loads B's icon
            // and records B. Choosing A hides it without recording. Choosing B again fails the
            // check below because B is still recorded, so this line alone brings back the icon,
            // still holding B's texture.
            selectedSkierIcon.gameObject.SetActive(true);

            ItemSet skiItemSet = itemManager.GetItemSet("starting_skier");
            // The default-index clause forces entry even when the recorded item is unchanged, so
            // the hide branch below is reached whenever the default skier is selected.
            if ((skiItemSet.CurrentItem != null) && (skiItemSet.CurrentItem != startingSkierItem || skiItemSet.CurrentIndex == skiItemSet.defaultIndex))
            {
                selectedSkierIcon.gameObject.SetActive(true);
                string skierIconToSet = (skiItemSet.CurrentItem as StartingSkier).IconTextureNameSmall;
                // Returns before startingSkierItem is updated, so the last non-default skier stays
                // recorded.
                if (skiItemSet.CurrentItem == skiItemSet.items[skiItemSet.defaultIndex])//为了第一个不显示图标
                {
                    selectedSkierIcon.gameObject.SetActive(false);
                    return;
                }

                if (selectedSkierIcon.mainTexture == null)
                {
                    selectedSkierIcon.mainTexture = AssetManager.LoadAsset<Texture>(skierIconToSet);
                }
                else if (selectedSkierIcon.mainTexture.name != skierIconToSet)
                {
                    AssetManager.UnloadTexture(selectedSkierIcon.material);
                    selectedSkierIcon.mainTexture = AssetManager.LoadAsset<Texture>(skierIconToSet);
                }
                startingSkierItem = skiItemSet.CurrentItem;
            }
        }
    }

    public void RefreshSlopeIcon()
    {
        ItemManager itemManager = ItemManager.Instance;
        if (itemManager)
        {
            // Same pattern as the skier icon, but the slope icon is never hidden; the default
            // slope gets its own texture.
            ItemSet itemSet = itemManager.GetItemSet("slope");
            if ((itemSet.CurrentItem != null) && (itemSet.CurrentItem != startingSlopeItem || itemSet.CurrentIndex == itemSet.defaultIndex))
            {
                string slopeIconToSet = (itemSet.CurrentItem as Slope).iconTextureName;
                if (selectedSlopeIcon.mainTexture == null)
                {
                    selectedSlopeIcon.mainTexture = AssetManager.LoadAsset<Texture>(slopeIconToSet);
                }
                else if (selectedSlopeIcon.mainTexture.name != slopeIconToSet)
                {
                    AssetManager.UnloadTexture(selectedSlopeIcon.material);
                    selectedSlopeIcon.mainTexture = AssetManager.LoadAsset<Texture>(slopeIconToSet);
                }
                startingSlopeItem = itemSet.CurrentItem;

            }
        }
    }

    public void ToggleChangeSkierMenu()
    {
        MenuManager menuManager = MenuManager.Instance;
        // Without a MenuManager the toggle is a no-op and the icons are not refreshed.
        if (!menuManager)
            return;

        Debug.Log("state   " + state);

        switch (state)
        {
            case State.Default:
                // State moves to SkierSelection only if MenuManager accepts the push.
                ChangeMenu(startingSkierMenu, State.SkierSelection);
                break;
            case State.SkierSelection:
                // Menu.OnBack pops the top menu; state returns to Default whatever that pop
                // returns.
                startingSkierMenu.OnBack();
                state = State.Default;
                break;
            case State.SlopeSelection:
                // While the slope menu is open, this toggle does nothing except refresh the icons.
                break;
        }
        RefreshIcons();
    }

    public void ToggleChangeSlopeMenu()
    {
        MenuManager menuManager = MenuManager.Instance;

        ItemManager itemManager = ItemManager.Instance;

		
		// Each lookup matches slope items by name and yields null when no item has that name.
		Item iceMapItem = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_IceKingdom");
		Item airMapItem = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_MysteryMountain");
		Item fireMapItem = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_FireKingdom");
		Item dengeonMapItem = itemManager.GetItemSet("slope").items.FirstOrDefault(mapItem => mapItem.name == "Slope_Dungeon");

		// The gift button is hidden once both the ice and mystery mountain slopes are unlocked.
		// This runs before the MenuManager check, so the button updates even when the toggle
		// itself does nothing.
		if(iceMapItem.Unlocked && airMapItem.Unlocked)
        {
			mapGiftButton.gameObject.SetActive(false);
		}
		else
		{
			mapGiftButton.gameObject.SetActive(true);
		}

        if (!menuManager)
            return;

        switch (state)
        {
            case State.Default:
                ChangeMenu(startingSlopeMenu, State.SlopeSelection);
                break;
            case State.SkierSelection:
                // From skier selection, ChangeMenu's popTo path calls PopAndPush to pop the skier
                // menu and push the slope menu in one call.
                ChangeMenu(startingSlopeMenu, State.SlopeSelection, true);
                break;
            case State.SlopeSelection:
                // State resets to Default regardless of what the slope menu's OnBack returns.
                startingSlopeMenu.OnBack();
                state = State.Default;
                break;
        }
        RefreshIcons();

    }



    public void ToggleShowMapGift()
    {
        // Creates MapGift2Unlocked as "false" the first time; later calls leave an existing value
        // in place.
        if (!GameState.HasKey("MapGift2Unlocked"))
        {
            GameState.SetString("MapGift2Unlocked", "false");
            GameState.Save();
        }



        ItemSet itemSet = ItemManager.Instance.GetItemSet("slope");
		Slope fireSlope=null;
		Slope dengeonSlope=null;
		foreach(Item item in itemSet.items)
		{
			if(item is Slope && item.name== "Slope_FireKingdom")
				fireSlope=item as Slope;
			if(item is Slope && item.name== "Slope_Dungeon")
                dengeonSlope = item as Slope;
        }

        // Sets the flag to "true" once both the fire and dungeon slopes are unlocked; nothing here
        // sets it back to "false".
        if (fireSlope.Unlocked && dengeonSlope.Unlocked)
        {
            GameState.SetString("MapGift2Unlocked", "true");
            GameState.Save();
        }


		if(m_isFirstClickMapGift)//第一次点开该界面
		{
			// Only the first call per process gets here. It stores ShouldBackToMainMenu as false
			// and configures the finish-shop PushMenu for the gift map product.
			m_isFirstClickMapGift = false;
		
			GameState.SetString("ShouldBackToMainMenu", "false");
			GameState.Save();
			PushMenu push =  SkiGameManager.Instance.finishShopMenu as PushMenu;
			push.m_pushType=PushType.buyMap;
            push.SetPushMenu("Product_GiftMapPack");

        }

    }
    /// <summary>
    /// State changes only when MenuManager reports success, so a refused push leaves the old state
    /// and the next toggle tries again. Nothing happens if the manager or the menu is missing.
    /// </summary>
    void ChangeMenu(Menu newMenu, State newState, bool popTo = false)
    {
        MenuManager menuManager = MenuManager.Instance;

        if (menuManager && newMenu)
        {
            if (popTo)
            {
                if (menuManager.PopAndPush(newMenu))
                {
                    state = newState;
                }
            }
            else
            {
                if (menuManager.Push(newMenu))
                {
                    state = newState;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine form of ChangeMenu. It waits while MenuManager is blocked, then retries every
    /// frame until Push succeeds, or PopTo when popTo is set; state is set only after that.
    /// </summary>
    IEnumerator DoChangeMenu(Menu newMenu, State newState, bool popTo)
    {
        MenuManager menuManager = MenuManager.Instance;
        if (!menuManager)
            yield break;

        while (menuManager.IsBlocked)
            yield return null;

        if (popTo)
        {
            while (!menuManager.PopTo(newMenu))
                yield return null;
        }
        else
        {
            while (!menuManager.Push(newMenu))
                yield return null;
        }

        state = newState;
    }

    public override void OnOpen()
    {
        // Base OnOpen runs first, so the sound, the auto transitions and the Open flag are in
        // place before the main menu's own work.
        base.OnOpen();
        RefreshIcons();

        if (!m_hasSeenLogo)
        {
            m_hasSeenLogo = true;

            // First open: the logo auto-shows, and HideLogo later hides it and applies the title
            // camera offset.
            logo.SetAutoShow();
            StartCoroutine(HideLogo());
        }
        else
        {
            logo.SetAutoHide();
            // Later opens skip the logo delay and apply the camera offset immediately.
            FollowCamera.Instance.titleOffset = titleCameraOffset;
        }

        RefreshHints();

        DoSomeShowOnOpen();
    }

    void DoSomeShowOnOpen() 
    {
		// Shows the active-code prompt at most once per local day, and never once hasGetAcitveCode
		// exists. The day key is written as soon as the prompt is shown, not when it is answered,
		// so cancelling still uses up the day.
		if (!GameState.HasKey(TodayActiveCodeKey) 
            && !GameState.HasKey("hasGetAcitveCode") 
            && Normerix1Manager.Instance.NeedShowActiveCode()) 
        {
			showActiveCode();
			
			GameState.SetString(TodayActiveCodeKey, "done");
			GameState.Save();
			// Returning here skips the daily claim check for this open.
			return;
		}

		if (MeiRiLingQuManager.getInstance().dayFirstLogin()) 
        {
			// Simulates a press on the daily claim button when dayFirstLogin reports true.
			meirilingqubutton.click0();
		}
	}

    /// <summary>
    /// Builds a two-button evaluation dialog under the dialogue root. OK stores FinishEvaluate as
    /// 1, runs LinkButton's click and destroys the dialog object directly, while cancel pops it
    /// through MenuManager.
    /// </summary>
    void ShowPingJiaDialog()
    {
        MenuManager menuManager = MenuManager.Instance;
        Locale locale = LocaleManager.Instance.locale;
        Dialogue dialogue = TransformUtils.Instantiate(
			menuManager.DefaultTwoButtonDialogue,
			menuManager.DialogueRoot,
			TransformUtils.LocalSpaceMode.Ignore);
        dialogue.transform.localScale = Vector3.one;
        dialogue.name = "EVALUATE_TITLE";
        string content = locale.Localise("GUI_EVALUATE_DESC");
        System.Action okAction = () =>
        {
            GameState.SetInt("FinishEvaluate", 1);
            LinkButton.Instance.OnClick();
            Destroy(dialogue.gameObject);
        };
        System.Action cancelAction = () =>
        {
            menuManager.PopDialogue();
        };

        dialogue.Setup(
			locale.Localise("GUI_EVALUATE_TITLE"),
			content,
			locale.Localise("GUI_EVALUATE"),
			okAction,
			locale.Localise("GUI_CANCEL"),		
			cancelAction
		);
        // If MenuManager refuses the dialog, the instantiated object is destroyed so it does not
        // linger under the dialogue root.
        if (!menuManager.Push(dialogue))
        {
            Destroy(dialogue.gameObject);
        }
    }

    IEnumerator HideLogo()
    {
        // The two-second wait is how long the logo stays up on the first open.
        yield return new WaitForSeconds(2f);
        FollowCamera.Instance.titleOffset = titleCameraOffset;
        logo.SetAutoHide();

    }

	
	
	/// <summary>
	/// Prompt before the active-code flow. OK pops this dialog and calls showActiveCodeDialogue,
	/// which checks NeedShowActiveCode again before showing the real dialog; cancel only pops.
	/// </summary>
	public void showActiveCode()
    {
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		Locale locale = LocaleManager.Instance.locale;
		
		Dialogue dialogue = TransformUtils.Instantiate(
			menuManager.DefaultTwoButtonDialogue,
			menuManager.DialogueRoot,
			TransformUtils.LocalSpaceMode.Ignore);
		
		dialogue.transform.localScale = Vector3.one;
		dialogue.name = "ActiveCodeDialouge";
		
		string title = locale.Localise("ACTIVECODE_TITLE");
		string content = locale.Localise("ACTIVECODE_DESC");
		
		System.Action okAction = () =>
		{
			menuManager.PopDialogue();
			
			showActiveCodeDialogue();
		};
		
		System.Action cancelAction = () =>
		{
			menuManager.PopDialogue();
		};
		
		dialogue.Setup(title,
					   content,
					   locale.Localise("GUI_OK"),
					   okAction,
					   locale.Localise("GUI_CANCEL"),
					   cancelAction);
		
		if (!menuManager.Push(dialogue))
		{
			Destroy(dialogue.gameObject);
		}
	}

		
	
	public void showActiveCodeDialogue() 
	{
		if (Normerix1Manager.Instance.NeedShowActiveCode()) 
		{
			Normerix1Manager.Instance.DoShowActiveCodeDialog();
		}
	}
	
	


    /// <summary>
    /// Back on the main menu never pops; it defers to CommonDialogues.ExitGame and returns its
    /// result.
    /// </summary>
    public override bool OnBack()
    {
		return CommonDialogues.ExitGame();
    }

    void RefreshHints()
    {
        // All hints are hidden first, and canAnyHint records whether any of them could be shown,
        // so an early return leaves none visible.
        int hintCount = m_hints.Length;

        bool hasHint = false;
        bool canAnyHint = false;

        foreach (var hint in m_hints)
        {
            if (hint)
            {
                hint.gameObject.SetActive(false);
                if (hint.CanHint())
                {
                    canAnyHint = true;
                }
            }
        }

        // With no stored position, a random hint is chosen only when needRefresh is set. The flag
        // is cleared, so the next open returns here with nothing shown unless the flag is set
        // again.
        if (DailyHintManager.Instance.currentPosition == DailyHint.DailyHintPosition.DailyHint_None)
        {
            if (DailyHintManager.Instance.needRefresh)
            {
                DailyHintManager.Instance.needRefresh = false;
            }
            else
            {
                return;
            }
        }
        else
        {
            // With a stored position, every hint at that position is shown and no new choice is
            // made.
            foreach (var hint in m_hints)
            {

                if (hint && hint.position == DailyHintManager.Instance.currentPosition)
                {
                    hint.gameObject.SetActive(true);
                }
            }
            DailyHintManager.Instance.needRefresh = false;

            return;
        }


        if (!canAnyHint)
            return;

        // Draws an index from 0 to hintCount - 1 and compares it with each hint's position as an
        // integer, repeating until some hint with that index can hint. Example: with three hints
        // the index is 0, 1 or 2, so a hint whose position value is 3 or more is never picked
        // here. A null entry in m_hints ends the loop on the pass that meets it.
        while (!hasHint)
        {
            int index = UnityEngine.Random.Range(0, hintCount);
            foreach (var hint in m_hints)
            {
                if (hint)
                {
                    if ((int)hint.position == index
                        && hint.CanHint())
                    {
                        // Hands the chosen position to DailyHintManager before showing the hint.
                        DailyHintManager.Instance.ShowPosition(hint.position);
                        hint.gameObject.SetActive(true);
                        hasHint = true;
                    }
                }
                else
                {
                    hasHint = true;
                }
            }
        }
    }
}
