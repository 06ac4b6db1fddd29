// The title and the run's menus: the title (MainMenu) with its settings, the login-reward dialogue,
// the offer screen (PushMenu), the in-game menu with its HUD, the pause menu, the second-chance
// offer and its mini shop, the high-score entry and the finish menu. Menus open and close through
// MenuManager; each shows its content through a Transition on a child panel.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scene
{
    // The offer screen's product bodies, one per item it may offer. The four slope packs keep the
    // names PushMenu.Start renames to the slopes' item names.
    private static readonly string[] PushBodies =
    {
        "Product_Slope_Combination_IcekingdomPack",
        "Product_Slope_Combination_mysterymountains",
        "Product_Slope_Combination_firekingdom",
        "Product_Slope_Combination_ungeon",
        "Product_GiftMapPack",
        "Product_GiftMapPack2",
        "Product_GiftBimoPack",
        "Product_GiftCoinDoublePack",
        "Product_GiftOnePack",
    };

    /// <summary>
    /// Paired with PushBodies by index, so body i shows item i. For example,
    /// "Product_Slope_Combination_firekingdom" gets the names of "Slope_FireKingdom".
    /// WireTitleMenus loops to PushBodies.Length, so this array must be at least as long.
    /// </summary>
    private static readonly string[] PushBodyItems =
    {
        "Slope_IceKingdom",
        "Slope_MysteryMountain",
        "Slope_FireKingdom",
        "Slope_Dungeon",
        "Product_GiftMapPack",
        "Product_GiftMapPack2",
        "Product_GiftBimoPack",
        "Product_GiftCoinDoublePack",
        "Product_GiftOnePack",
    };

    /// <summary>
    /// The HUD is built before the in-game and pause menus because both take its mission popup.
    /// Results go to Menus, Game and the AchievementManager.
    /// </summary>
    static partial void BuildTitleMenus()
    {
        MainMenu mainMenu = BuildMainMenu();
        Transition missionPopup = BuildInGameHud();
        InGameMenu inGameMenu = BuildInGameMenu(missionPopup);
        PauseMenu pauseMenu = BuildPauseMenu(missionPopup);
        SecondChanceMenu secondChanceMenu = BuildSecondChanceMenu();
        MiniShopMenu miniShopMenu = BuildMiniShopMenu();
        PushMenu pushMenu = BuildPushMenu();
        HighScoreMenu highScoreMenu = BuildHighScoreMenu();
        FinishMenu finishMenu = BuildFinishMenu();
        Dialogue qiandao = BuildLoginRewardDialogue();

        // The title becomes the initial menu, and the qiandao dialogue is stored as
        // m_qiandaoDialogue.
        Set(Menus, "m_initialMenu", mainMenu);
        Set(Menus, "m_qiandaoDialogue", qiandao);

        Game.titleMenu = mainMenu;
        Game.inGameMenu = inGameMenu;
        Game.pauseMenu = pauseMenu;
        Game.secondChanceMenu = secondChanceMenu;
        Game.miniShopMenu = miniShopMenu;
        // The PushMenu is stored in Game's finishShopMenu slot.
        Game.finishShopMenu = pushMenu;
        Game.highScoreMenu = highScoreMenu;
        Game.finishMenu = finishMenu;

        // The same popup Transition is also given to the in-game menu and the pause menu, so three
        // owners share it.
        Find<AchievementManager>("AchievementManager").peekTransition = missionPopup;
    }

    static partial void WireTitleMenus()
    {
        // This wiring needs the shop part built first: it finds ShopMenu, ShopItemDetail, both
        // pickers, MysteryChestMenu and DailyChallengeMenu by the names the shop builders gave
        // them.
        ShopMenu shopMenu = Find<ShopMenu>("ShopMenu");
        ShopItemDetail itemDetail = Find<ShopItemDetail>("ShopItemDetail");

        MainMenu mainMenu = Find<MainMenu>("MainMenu");
        Set(mainMenu, "startingSkierMenu", Find<StartingSkierMenu>("StartingSkierMenu"));
        Set(mainMenu, "startingSlopeMenu", Find<StartingSlopeMenu>("StartingSlopeMenu"));
        // The pickers keep the title's Skier and Slope buttons shown: a second tap closes a picker,
        // the other button switches to the other picker.
        Transition[] pickerButtons = { Find<Transition>("PickerButtons") };
        // All three menus get the same one-element array holding the "PickerButtons" Transition.
        // BuildMainMenu creates it under MenuRoot rather than under the title's panel.
        foreach (Menu menu in new Menu[] { mainMenu, Find<StartingSkierMenu>("StartingSkierMenu"), Find<StartingSlopeMenu>("StartingSlopeMenu") })
            Set(menu, "m_externalTransitions", pickerButtons);
        // The two title buttons get their target menus only here, after the shop part exists.
        Set(Find<MenuButton>("ShopButton"), "m_menu", shopMenu);
        Set(Find<MenuButton>("MysteryBoxButton"), "m_menu", Find<MysteryChestMenu>("MysteryChestMenu"));
        MenuPopToAndPushButton dailyChallenge = Find<MenuPopToAndPushButton>("DailyChallengeButton");
        // Pops back to the title, then pushes the daily challenge menu.
        dailyChallenge.popToMenu = mainMenu;
        dailyChallenge.pushMenu = Find<DailyChallengeMenu>("DailyChallengeMenu");

        // The finish menu and the mini shop share the one ShopItemDetail built inside the shop.
        Find<FinishMenu>("FinishMenu").itemDetail = itemDetail;
        Set(Find<MiniShopMenu>("MiniShopMenu"), "m_itemDetail", itemDetail);

        // The HUD's boost buttons use the consumables of the catalogue.
        ItemManager itemManager = Find<ItemManager>("ItemManager");
        // Matching is by exact consumable name. Unmatched consumables are ignored, a HUD button
        // with no match keeps its consumable unset, and a later duplicate name overwrites an
        // earlier one.
        foreach (Consumable consumable in itemManager.consumables)
        {
            if (consumable.name == "CoinMagnet")
                Find<GUIConsumable>("GUIConsumable_CoinMagnet").consumable = consumable;
            else if (consumable.name == "Booster_SuperBlueBoost")
                Find<GUIConsumable>("GUIConsumable_Booster").consumable = consumable;
            else if (consumable.name == "ComboIncreaseMultiplier")
                Find<GUIConsumable>("GUIConsumable_ComboMultiplier").consumable = consumable;
            else if (consumable.name == "StartingSkierOverride_Rocket")
                Find<GUIConsumable>("GUIConsumable_Rocket").consumable = consumable;
        }

        // Each offer body shows its item's name and description.
        Transform bodies = Find<PushMenu>("PushMenu").noPublic;
        // An item not found in any set is skipped, leaving that body's labels with the null key
        // BuildPushMenu gave them. bodies.Find uses the node names from BuildPushMenu.
        for (int i = 0; i < PushBodies.Length; i++)
        {
            Item item = FindTitleItem(itemManager, PushBodyItems[i]);
            if (item == null)
                continue;
            Transform body = bodies.Find(PushBodies[i]);
            // The label keys become the item's displayName and description.
            Set(body.Find("Name").GetComponent<LocalizeWidget>(), "key", item.displayName);
            Set(body.Find("Description").GetComponent<LocalizeWidget>(), "key", item.description);
        }
    }

    /// <summary>The title: play, the shop and mystery boxes, the ride and slope pickers, the daily
    /// challenge and login reward, the map gift, the side buttons and the settings.</summary>
    private static MainMenu BuildMainMenu()
    {
        MainMenu menu = Add<MainMenu>("MainMenu", MenuRoot);
        Transform t = menu.transform;
        // The title camera is offset by (4, 1, 0).
        menu.titleCameraOffset = new Vector3(4, 1, 0);

        Transition logo = Add<Transition>("Logo", t);
        logo.gameObject.AddComponent<UISprite>().spriteName = "Logo";
        Set(menu, "logo", logo);

        Transform panel = Add<Transition>("Panel", t).transform;
        // Play calls StartSkiing on Game.
        TitleButton("PlayButton", panel, Game, "StartSkiing", "GUI_PLAY");

        // TitleButtonScript adds only the script and its label, so the UIButton is added here.
        MenuButton shop = TitleButtonScript<MenuButton>("ShopButton", panel, "GUI_SHOP");
        shop.gameObject.AddComponent<UIButton>();
        // The shop hint watches four of the shop's tab sets: upgrade, singleuse, missionskip and
        // costume.
        DailyHint shopHint = TitleHint(shop.transform, DailyHint.DailyHintPosition.DailyHint_Shop, "upgrade", "singleuse", "missionskip", "costume");

        // Created under MenuRoot, not the title's panel. WireTitleMenus finds it by this name and
        // lists it as an external transition of the title and both pickers.
        Transform pickers = Add<Transition>("PickerButtons", MenuRoot).transform;
        UIButton skier = TitleButton("SkierButton", pickers, menu, "ToggleChangeSkierMenu", "GUI_RIDE");
        // The skier button carries two icons, one for the selected skier and one for the selected
        // character.
        Set(menu, "selectedSkierIcon", Add<UITexture>("SkierIcon", skier.transform));
        Set(menu, "selectedCharacterIcon", Add<UITexture>("CharacterIcon", skier.transform));
        DailyHint skierHint = TitleHint(skier.transform, DailyHint.DailyHintPosition.DailyHint_Starter, "starting_skier", "character");

        UIButton slope = TitleButton("SlopeButton", pickers, menu, "ToggleChangeSlopeMenu", "GUI_SLOPE");
        Set(menu, "selectedSlopeIcon", Add<UITexture>("SlopeIcon", slope.transform));
        DailyHint slopeHint = TitleHint(slope.transform, DailyHint.DailyHintPosition.DailyHint_Slope, "slope");
        // The hints are stored in the order shop, skier, slope.
        Set(menu, "m_hints", new[] { shopHint, skierHint, slopeHint });

        MenuButton mystery = TitleButtonScript<MenuButton>("MysteryBoxButton", panel, "GUI_MYSTERY_BOX");
        mystery.gameObject.AddComponent<UIButton>();
        GameObject daily = LocalizedLabel("Daily", mystery.transform, "GUI_DAILY_FREE").gameObject;
        // The "Daily" label on the mystery button is given to the DailyMysteryBoxButton as its
        // daily object.
        mystery.gameObject.AddComponent<DailyMysteryBoxButton>().daily = daily;

        TitleButtonScript<MenuPopToAndPushButton>("DailyChallengeButton", panel, "GUI_DAILY_CHALLENGE").gameObject.AddComponent<UIButton>();
        TitleButtonScript<meirilingqubutton>("LoginRewardButton", panel, "GUI_LOGIN_REWARD").gameObject.AddComponent<UIButton>();
        TitleButtonScript<MainMenuFriendButton>("MainMenuFriendButton", panel, "GUI_FRIENDS").gameObject.AddComponent<UIButton>();
        // Passing a null key gives this button no label; it gets a sprite and the placement string
        // "main_menu" instead.
        PlayHavenButton playHaven = TitleButtonScript<PlayHavenButton>("PlayHavenButton", panel, null);
        playHaven.gameObject.AddComponent<UIButton>();
        playHaven.gameObject.AddComponent<UISprite>().spriteName = "PlayHaven";
        Set(playHaven, "m_placement", "main_menu");

        // Shown while a map gift pack is still to be had (MainMenu.ToggleChangeSlopeMenu).
        Transition mapGift = Add<Transition>("MapGiftButton", t);
        mapGift.gameObject.AddComponent<BoxCollider>();
        // The map gift has a collider and a UIButton whose onClick calls ToggleShowMapGift on the
        // title.
        mapGift.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "ToggleShowMapGift"));
        LocalizedLabel("Label", mapGift.transform, "GUI_MAP_GIFT");
        menu.mapGiftButton = mapGift;

        // Side buttons, sliding in from the left.
        TranslateTweenLocal side = Add<TranslateTweenLocal>("SideButtons", t);
        AdapterLocal sideAdapter = side.gameObject.AddComponent<AdapterLocal>();
        // In local x, the side buttons sit at -420 when shown and -800 when hidden, 380 units
        // apart.
        sideAdapter.androidShowScreenPos = new Vector3(-420, 0, 0);
        sideAdapter.androidHideScreenPos = new Vector3(-800, 0, 0);
        TitleButtonScript<LeaderboardButton>("LeaderboardButton", side.transform, "GUI_LEADERBOARD").gameObject.AddComponent<UIButton>();
        TitleButtonScript<AchievementButton>("AchievementButton", side.transform, "GUI_ACHIEVEMENTS").gameObject.AddComponent<UIButton>();
        LinkButton rate = TitleButtonScript<LinkButton>("RateButton", side.transform, "GUI_RATE");
        rate.gameObject.AddComponent<UIButton>();
        // Passes a one-element link array built by TitleStoreLinks.
        Set(rate, "m_storeLinks", TitleStoreLinks("market://details?id=com.turner.atskisafari"));
        TitleButtonScript<MoreGameDetailButton>("MoreGameDetailButton", side.transform, "GUI_MORE_GAMES").gameObject.AddComponent<UIButton>();
        TitleButtonScript<ExitDetailButton>("ExitDetailButton", side.transform, "GUI_EXIT").gameObject.AddComponent<UIButton>();

        // Settings, sliding in from the right of the screen.
        TranslateTweenScreenRelative settings = Add<TranslateTweenScreenRelative>("Settings", t);
        Adapter settingsAdapter = settings.gameObject.AddComponent<Adapter>();
        // In screen-relative coordinates, the settings sit at x 0.85 when shown and x 1.3 when
        // hidden, both at half height.
        settingsAdapter.androidShowScreenPos = new Vector3(0.85f, 0.5f, 0);
        settingsAdapter.androidHideScreenPos = new Vector3(1.3f, 0.5f, 0);
        TitleSoundButtons(settings.transform);
        TitleButtonScript<LanguageButton>("LanguageEnglish", settings.transform, "GUI_LANGUAGE_EN").gameObject.AddComponent<UIButton>();
        LanguageButton chinese = TitleButtonScript<LanguageButton>("LanguageChinese", settings.transform, "GUI_LANGUAGE_ZH");
        chinese.gameObject.AddComponent<UIButton>();
        // Only the Chinese button is given a language code here; the English one keeps its
        // default.
        Set(chinese, "m_languageCode", "zh_android");
        // The About label has a null key and a SettingAboutLabel on it. Version is a plain UILabel
        // with SetBuildVersion.
        LocalizedLabel("About", settings.transform, null).gameObject.AddComponent<SettingAboutLabel>();
        Add<UILabel>("Version", settings.transform).gameObject.AddComponent<SetBuildVersion>();

        return menu;
    }

    /// <summary>The HUD outside the in-game menu: the boost buttons where the game finds them
    /// (InGameHud/BottomLeftAnchor) and the mission list that peeks as a run starts and shows in
    /// the pause menu. Returns the mission list's transition.</summary>
    private static Transition BuildInGameHud()
    {
        // The HUD is a plain node, not a menu. Its "InGameHud/BottomLeftAnchor" path holds the
        // four boost buttons.
        Transform hud = Node("InGameHud", MenuRoot).transform;
        Transform anchor = Node("BottomLeftAnchor", hud).transform;
        // These object names are the ones WireTitleMenus matches to consumables.
        TitleConsumable("GUIConsumable_CoinMagnet", anchor, "CoinMagnet");
        TitleConsumable("GUIConsumable_Booster", anchor, "Booster");
        TitleConsumable("GUIConsumable_ComboMultiplier", anchor, "ComboMultiplier");
        TitleConsumable("GUIConsumable_Rocket", anchor, "Rocket");

        Transition popup = Add<Transition>("MissionPopup", hud);
        Set(popup, "m_autoShow", false);
        LocalizedLabel("Title", popup.transform, "GUI_MISSIONS");
        AchievementList list = Add<AchievementList>("List", popup.transform);
        // Read at build time. Rows are numbered from 1 (Mission1 to MissionN), whereas
        // ShopAchievementPanel numbers from 0.
        int count = Find<AchievementManager>("AchievementManager").activeAchievementCount;
        UILabel[] descriptions = new UILabel[count];
        GameObject[] ticks = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            descriptions[i] = Label("Mission" + (i + 1), list.transform, "");
            ticks[i] = Add<UISprite>("Tick", descriptions[i].transform).gameObject;
            // The tick here is a sprite named "Tick", not a localised label.
            ticks[i].GetComponent<UISprite>().spriteName = "Tick";
        }
        Set(list, "m_descriptions", descriptions);
        Set(list, "m_ticks", ticks);
        MissionPopupBackButton close = ButtonScript<MissionPopupBackButton>("CloseButton", popup.transform);
        close.gameObject.AddComponent<UISprite>().spriteName = "Close";
        // The close button is given the popup as its transition.
        close.transition = popup;
        return popup;
    }

    /// <summary>A boost button: the count held, a cooldown fill, shown while the run plays.</summary>
    private static void TitleConsumable(string name, Transform parent, string sprite)
    {
        GUIConsumable consumable = Add<GUIConsumable>(name, parent);
        Transition panel = Add<Transition>("Panel", consumable.transform);
        // The boost panel has m_autoShow off and m_menuShow on.
        Set(panel, "m_autoShow", false);
        Set(panel, "m_menuShow", true);
        consumable.transition = panel;
        // The button calls OnClick on the GUIConsumable. Its sprite and ShakeScale sit on the
        // button object, and the count label sits on the panel.
        UIButton button = Button("Button", panel.transform, consumable, "OnClick");
        consumable.sprite = button.gameObject.AddComponent<UISprite>();
        consumable.sprite.spriteName = sprite;
        consumable.ShakeScaleEffect = button.gameObject.AddComponent<ShakeScale>();
        consumable.countText = Label("Count", panel.transform, "");
    }

    /// <summary>The run's own screen: pause, coins and the flap meter of a mounted ride.</summary>
    private static InGameMenu BuildInGameMenu(Transition missionPopup)
    {
        GameObject go = Node("InGameMenu", MenuRoot);
        Transform panel = Add<Transition>("Panel", go.transform).transform;
        ButtonScript<PauseButton>("PauseButton", panel).gameObject.AddComponent<UISprite>().spriteName = "Pause";
        // The in-game coin label reads the profile currency (true).
        TitleCurrencyLabel("Coins", panel, true);

        GUIFlapOMeter flapOMeter = Add<GUIFlapOMeter>("FlapOMeter", go.transform);
        Transition meter = Add<Transition>("Meter", flapOMeter.transform);
        Set(meter, "m_autoShow", false);
        // The meter Transition has m_autoShow off and holds the ride's portrait.
        Set(flapOMeter, "m_flapMeterTransition", meter);
        Set(flapOMeter, "m_portrait", Add<UITexture>("Portrait", meter.transform));

        // Added after its children, so the flap meter's Start hooks the menu's open event before
        // the menu's Start hides it.
        InGameMenu menu = go.AddComponent<InGameMenu>();
        Set(menu, "m_externalTransitions", new[] { missionPopup });
        return menu;
    }

    private static PauseMenu BuildPauseMenu(Transition missionPopup)
    {
        PauseMenu menu = Add<PauseMenu>("PauseMenu", MenuRoot);
        // The pause menu pauses on open. The mission popup is listed both as an external
        // transition and as an external set-auto transition.
        Set(menu, "m_pauseOnOpen", true);
        Set(menu, "m_externalTransitions", new[] { missionPopup });
        Set(menu, "m_externalSetAutoTransitions", new[] { missionPopup });
        Transform panel = Add<Transition>("Panel", menu.transform).transform;
        LocalizedLabel("Title", panel, "GUI_PAUSED");
        // The pause button resumes when the game is paused.
        TitleButtonScript<PauseButton>("ResumeButton", panel, "GUI_RESUME");
        TitleButtonScript<RestartButton>("RestartButton", panel, "GUI_RESTART");
        TitleButtonScript<HomeButton>("HomeButton", panel, "GUI_HOME");
        // The sound buttons are built here too, so the title settings and the pause panel each
        // have a MusicButton and an SFXButton.
        TitleSoundButtons(panel);
        return menu;
    }

    private static SecondChanceMenu BuildSecondChanceMenu()
    {
        SecondChanceMenu menu = Add<SecondChanceMenu>("SecondChanceMenu", MenuRoot);
        // The second-chance menu also pauses on open. The clock's big and small hands are children
        // of the clock sprite.
        Set(menu, "m_pauseOnOpen", true);
        Transform panel = Add<Transition>("Panel", menu.transform).transform;
        LocalizedLabel("Title", panel, "GUI_SECOND_CHANCE_TITLE");
        menu.countdownSprite = Add<UISprite>("Clock", panel);
        menu.countdownSprite.spriteName = "Clock";
        menu.bigHand = Add<UISprite>("BigHand", menu.countdownSprite.transform).gameObject;
        menu.smallHand = Add<UISprite>("SmallHand", menu.countdownSprite.transform).gameObject;
        UIButton buy = Button("BuyButton", panel, menu, "OnBuyPress");
        // The buy button has no localised key; its empty label becomes purchaseText.
        menu.purchaseText = Label("Label", buy.transform, "");
        TitleButton("CancelButton", panel, menu, "OnCancel", "GUI_NO_THANKS");
        // Cancel calls OnCancel and Get Gems calls OpenStore on the menu.
        TitleButton("GetGemsButton", panel, menu, "OpenStore", "GUI_GET_GEMS");
        return menu;
    }

    /// <summary>The small shop over the second-chance offer: gem and coin packs.</summary>
    private static MiniShopMenu BuildMiniShopMenu()
    {
        MiniShopMenu menu = Add<MiniShopMenu>("MiniShopMenu", MenuRoot);
        // The mini shop pauses on open and keeps its panel as m_transition.
        Set(menu, "m_pauseOnOpen", true);
        Transition panel = Add<Transition>("Panel", menu.transform);
        Set(menu, "m_transition", panel);
        Set(menu, "m_descriptionText", Label("Description", panel.transform, ""));

        MiniShopItem itemPrefab = Prefab<MiniShopItem>("MiniShopItem");
        itemPrefab.gameObject.AddComponent<BoxCollider>();
        itemPrefab.gameObject.AddComponent<UIButton>();
        // The MiniShopItem prefab gets the shared ShopItem parts plus a Description label of its
        // own.
        ShopItemParts(itemPrefab);
        Set(itemPrefab, "m_description", Label("Description", itemPrefab.transform, ""));

        // Built like ShopList, with the mini shop menu as m_shopMenu.
        ShopItemList list = Add<ShopItemList>("List", panel.transform);
        Set(list, "m_itemPrefab", itemPrefab);
        Set(list, "m_shopMenu", menu);
        Set(list, "m_grid", Node("Grid", list.transform).transform);
        Set(menu, "m_itemList", list);

        // Each tab lists one item set, "gempack" or "coinpack", through MiniShopCurrencyButton.
        TitleMiniShopTab("GemsButton", panel.transform, menu, "gempack", "GUI_GET_GEMS");
        TitleMiniShopTab("CoinsButton", panel.transform, menu, "coinpack", "GUI_GET_COINS");

        Transition back = Add<Transition>("Back", menu.transform);
        Set(menu, "m_backButtonTransition", back);
        // The back button sits on its own Transition, and the menu holds both.
        Set(menu, "m_backButton", TitleButtonScript<MenuBackButton>("BackButton", back.transform, "GUI_BACK"));
        return menu;
    }

    /// <summary>The offer screen: one product body at a time, its price and a buy button; at
    /// launch and after a run it goes on with continue, from the map gift it goes back.</summary>
    private static PushMenu BuildPushMenu()
    {
        PushMenu menu = Add<PushMenu>("PushMenu", MenuRoot);
        Transform panel = Add<Transition>("Panel", menu.transform).transform;
        LocalizedLabel("Title", panel, "GUI_SPECIAL_OFFER");
        // "Products" holds one node per PushBodies entry. Each has Name and Description labels
        // with null keys, which WireTitleMenus fills.
        menu.noPublic = Node("Products", panel).transform;
        foreach (string body in PushBodies)
        {
            Transform bodyTransform = Node(body, menu.noPublic).transform;
            LocalizedLabel("Name", bodyTransform, null);
            LocalizedLabel("Description", bodyTransform, null);
        }
        menu.productPrice = Label("Price", panel, "");
        menu.buyButton = Button("BuyButton", panel, null, null);
        // The buy button has no target. Its label's text comes from SetLabelText with Key2
        // "PUSH_GET_IT_NOW2".
        Set(Add<UILabel>("Label", menu.buyButton.transform).gameObject.AddComponent<SetLabelText>(), "Key2", "PUSH_GET_IT_NOW2");

        // Continue and Back each sit on their own Transition, given to the menu separately.
        menu.continueButtonTransition = Add<Transition>("Continue", menu.transform);
        TitleButton("ContinueButton", menu.continueButtonTransition.transform, menu, "OnContinuePress", "GUI_CONTINUE");
        menu.backButtonTransition = Add<Transition>("Back", menu.transform);
        TitleButtonScript<MenuBackButton>("BackButton", menu.backButtonTransition.transform, "GUI_BACK");
        return menu;
    }

    /// <summary>A new local high score: the name it is kept under, the score and its rank
    /// picture.</summary>
    private static HighScoreMenu BuildHighScoreMenu()
    {
        HighScoreMenu menu = Add<HighScoreMenu>("HighScoreMenu", MenuRoot);
        // Player names are capped at 12 characters.
        menu.maxPlayerNameLength = 12;
        Transform panel = Add<Transition>("Panel", menu.transform).transform;
        LocalizedLabel("Title", panel, "GUI_NEW_HIGH_SCORE");

        // The LocalPanel object carries both the Transition and the HighScorePanel, so
        // GetComponent finds that Transition. Its scope is Local and its m_autoShow is off.
        HighScorePanel local = Add<Transition>("LocalPanel", panel).gameObject.AddComponent<HighScorePanel>();
        local.scope = LeaderboardUserScope.Local;
        local.transition = local.GetComponent<Transition>();
        Set(local.transition, "m_autoShow", false);
        UIInput input = Add<UIInput>("NameInput", local.transform);
        input.label = Label("Name", input.transform, "");
        // The input's label also serves as the panel's name label.
        Set(local, "m_nameLabel", input.label);
        Set(local, "m_scoreLabel", Label("Score", local.transform, ""));
        Set(local, "m_displayedScoreLabel", Label("DisplayedScore", local.transform, ""));
        Set(local, "m_portrait", Add<UITexture>("Portrait", local.transform));
        // Only the local panel is listed.
        menu.highScorePanels = new[] { local };

        TitleButton("ContinueButton", panel, menu, "OnContinuePress", "GUI_CONTINUE");

        menu.rankImageSet = Add<LeaderboardRankImageSet>("RankImages", menu.transform);
        // Three 128×128 textures, named Rank1 to Rank3, are created here with no pixels written.
        Texture2D[] rankImages = new Texture2D[3];
        for (int i = 0; i < rankImages.Length; i++)
        {
            rankImages[i] = new Texture2D(128, 128);
            rankImages[i].name = "Rank" + (i + 1);
        }
        Set(menu.rankImageSet, "m_rankImages", rankImages);
        return menu;
    }

    /// <summary>After a run: the score and the coins counting up, a random offer, the coin doubler
    /// offer, and the ways on: ski again, the title or the shop.</summary>
    private static FinishMenu BuildFinishMenu()
    {
        FinishMenu menu = Add<FinishMenu>("FinishMenu", MenuRoot);
        // The score counts up at a speed of 3000.
        menu.scoreCountSpeed = 3000f;
        Transform panel = Add<Transition>("Panel", menu.transform).transform;
        LocalizedLabel("Title", panel, "GUI_RUN_OVER");
        LocalizedLabel("ScoreCaption", panel, "GUI_SCORE");
        menu.scoreLabel = Label("Score", panel, "");
        LocalizedLabel("CoinsCaption", panel, "GUI_COINS");
        menu.sessionCoinCountLabel = Label("SessionCoins", panel, "");
        LocalizedLabel("TotalCaption", panel, "GUI_TOTAL");
        // The coin total does not read the profile currency (false), unlike the in-game coin
        // label.
        menu.coinCounter = TitleCurrencyLabel("CoinTotal", panel, false);
        menu.coinDoublerButton = TitleButton("CoinDoublerButton", panel, menu, "OpenCoinDoubleDialog", "GUI_DOUBLE_COINS");

        RandomItem randomItem = Add<RandomItem>("RandomItem", panel);
        randomItem.gameObject.AddComponent<BoxCollider>();
        // The RandomItem's own object has the collider and the UIButton used as its buyButton. The
        // menu keeps the object as randromItem.
        randomItem.buyButton = randomItem.gameObject.AddComponent<UIButton>();
        randomItem.itemTexture = Add<UITexture>("Icon", randomItem.transform);
        randomItem.itemTitle = Label("Title", randomItem.transform, "");
        randomItem.itemPrice = Label("Price", randomItem.transform, "");
        randomItem.buttonName = Label("Label", randomItem.transform, "");
        menu.randromItem = randomItem.gameObject;

        Transition side = Add<Transition>("SideButtons", menu.transform);
        TitleButtonScript<RestartButton>("SkiAgainButton", side.transform, "GUI_SKI_AGAIN");
        TitleButtonScript<HomeButton>("HomeButton", side.transform, "GUI_HOME");
        // Ski Again and Shop are both RestartButton scripts; only the Shop one sets restartMode to
        // Shop.
        TitleButtonScript<RestartButton>("ShopButton", side.transform, "GUI_SHOP").restartMode = SkiGameManager.RestartMode.Shop;
        menu.sideButtonTransitions = new[] { side };

        // The coin doubler offer, over a blocker.
        menu.blockerTransition = Add<Transition>("Blocker", menu.transform);
        Set(menu.blockerTransition, "m_autoShow", false);
        menu.blockerTransition.gameObject.AddComponent<UISprite>().spriteName = "Blocker";
        menu.coinDoublerDialogTransition = Add<Transition>("CoinDoublerDialog", menu.transform);
        Set(menu.coinDoublerDialogTransition, "m_autoShow", false);
        Transform dialog = menu.coinDoublerDialogTransition.transform;
        LocalizedLabel("Text", dialog, "GUI_COIN_DOUBLER_DESC");
        // This ShopItem is added directly, not copied from a prefab, and gets the shared parts.
        menu.shopItem = Add<ShopItem>("ShopItem", dialog);
        ShopItemParts(menu.shopItem);
        TitleButton("BuyButton", dialog, menu, "OpenCoinDoubleStore", "ITEM_BUY");
        menu.backButtonTransition = Add<Transition>("DialogBack", menu.transform);
        Set(menu.backButtonTransition, "m_autoShow", false);
        // Buy calls OpenCoinDoubleStore and Back calls CloseCoinDoubleDialog on the finish menu.
        TitleButton("BackButton", menu.backButtonTransition.transform, menu, "CloseCoinDoubleDialog", "GUI_BACK");
        return menu;
    }

    /// <summary>The login-reward dialogue, in the dialogue root, laid out as qiandaodragpanel
    /// walks it: the strip of fifteen days (with "GameObject" and "shanluan/obj1") under "Inset"
    /// beside the reward's "Title", and the labels and buttons beside "Inset".</summary>
    private static Dialogue BuildLoginRewardDialogue()
    {
        // Parented to Menus.DialogueRoot, not MenuRoot.
        Dialogue dialogue = Add<Dialogue>("qiandao", Menus.DialogueRoot);
        Transform t = dialogue.transform;
        Label("Title1", t, "");
        Label("shenyu", t, "");
        // The arrows and ButtonOK are built with no target or method here.
        Button("leftbt", t, null, null).gameObject.AddComponent<UISprite>().spriteName = "ArrowLeft";
        Button("rightbt", t, null, null).gameObject.AddComponent<UISprite>().spriteName = "ArrowRight";
        LabelledButton("ButtonOK", t);
        UIButton close = Button("close", t, null, null);
        close.gameObject.AddComponent<UISprite>().spriteName = "Close";
        // Only close closes it: the strip's own close handler doesn't pop the dialogue.
        Set(dialogue, "m_closeButton", close);

        Transform inset = Node("Inset", t).transform;
        Label("Title", inset, "");
        qiandaodragpanel strip = Add<qiandaodragpanel>("Strip", inset);
        Transform days = Node("GameObject", strip.transform).transform;
        // Days are numbered from 1 and spaced 360.43 apart along x: Day1 at 0, Day2 at 360.43,
        // Day3 at 720.86.
        for (int i = 0; i < qiandaodragpanel.m_count; i++)
        {
            UISprite day = Add<UISprite>("Day" + (i + 1), days);
            day.spriteName = "LoginReward" + (i + 1);
            day.transform.localPosition = new Vector3(360.43f * i, 0, 0);
        }
        // The "shanluan" node and its "obj1" sprite sit under "GameObject", after the days.
        Add<UISprite>("obj1", Node("shanluan", days).transform).spriteName = "Mountains";
        return dialogue;
    }

    // ---- Building blocks of this part ------------------------------------------------------------

    /// <summary>A UIButton calling target.method, with a localised label when a key is given.</summary>
    private static UIButton TitleButton(string name, Transform parent, MonoBehaviour target, string method, string key)
    {
        UIButton button = Button(name, parent, target, method);
        // The label is added only for a non-null key. ShopButton always adds one.
        if (key != null)
            LocalizedLabel("Label", button.transform, key);
        return button;
    }

    /// <summary>One of the game's button scripts, with a localised label when a key is given.</summary>
    private static T TitleButtonScript<T>(string name, Transform parent, string key) where T : Component
    {
        // No UIButton is added here, and several callers add one themselves afterwards.
        T script = ButtonScript<T>(name, parent);
        if (key != null)
            LocalizedLabel("Label", script.transform, key);
        return script;
    }

    /// <summary>A marker on a title button, for the daily hint of the menu it opens.</summary>
    private static DailyHint TitleHint(Transform button, DailyHint.DailyHintPosition position, params string[] itemSets)
    {
        // The hint is a "GUI_HINT_NEW" label carrying a DailyHint with its position and item sets.
        DailyHint hint = LocalizedLabel("Hint", button, "GUI_HINT_NEW").gameObject.AddComponent<DailyHint>();
        hint.position = position;
        Set(hint, "m_itemSets", itemSets);
        return hint;
    }

    private static void TitleSoundButtons(Transform parent)
    {
        foreach (AudioToggleButton toggle in new AudioToggleButton[]
        {
            TitleButtonScript<MusicButton>("MusicButton", parent, "GUI_MUSIC"),
            TitleButtonScript<SFXButton>("SFXButton", parent, "GUI_SFX"),
        })
        {
            toggle.gameObject.AddComponent<UIButton>();
            Set(toggle, "m_sprite", Add<UISprite>("Icon", toggle.transform));
            // The MusicButton gets the Music sprites; the other toggle gets the Sound ones.
            Set(toggle, "m_onSprite", toggle is MusicButton ? "MusicOn" : "SoundOn");
            Set(toggle, "m_offSprite", toggle is MusicButton ? "MusicOff" : "SoundOff");
        }
    }

    /// <summary>A mini shop button that lists one item set.</summary>
    private static void TitleMiniShopTab(string name, Transform parent, MiniShopMenu menu, string category, string key)
    {
        MiniShopCurrencyButton tab = TitleButtonScript<MiniShopCurrencyButton>(name, parent, key);
        tab.gameObject.AddComponent<UIButton>();
        tab.miniShopMenu = menu;
        // category is the item set the mini shop lists when this tab is used.
        tab.category = category;
    }

    private static CurrencyLabel TitleCurrencyLabel(string name, Transform parent, bool useProfileCurrency)
    {
        UILabel label = Label(name, parent, "");
        CurrencyLabel counter = label.gameObject.AddComponent<CurrencyLabel>();
        Set(counter, "m_label", label);
        // Always coins; only the profile flag varies.
        Set(counter, "m_currency", Currency.Coin);
        Set(counter, "m_useProfileCurrency", useProfileCurrency);
        return counter;
    }

    /// <summary>LinkButton's links (its StoreLink class is protected): one for this build's
    /// store.</summary>
    private static Array TitleStoreLinks(string url)
    {
        // GetNestedType with NonPublic reaches the protected StoreLink class. GetField without
        // flags finds only public fields, so "store" and "link" must be public. If the type is not
        // found, linkType is null and the next line throws.
        Type linkType = typeof(LinkButton).GetNestedType("StoreLink", BindingFlags.NonPublic);
        object link = Activator.CreateInstance(linkType);
        linkType.GetField("store").SetValue(link, StoreUtil.Store.Normerix);
        linkType.GetField("link").SetValue(link, url);
        // Array.CreateInstance builds a typed StoreLink[] of length 1 rather than an object[], so
        // its element type matches StoreLink.
        Array links = Array.CreateInstance(linkType, 1);
        links.SetValue(link, 0);
        return links;
    }

    private static Item FindTitleItem(ItemManager itemManager, string name)
    {
        // A linear scan over every set that returns the first item whose name matches. Null
        // entries are skipped, and the result is null when nothing matches.
        foreach (ItemSet itemSet in itemManager.itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                if (item != null && item.name == name)
                    return item;
            }
        }
        return null;
    }
}
