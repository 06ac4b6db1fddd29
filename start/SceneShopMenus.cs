// The shop side of the menus, under the menu root: the shop (tabs, item list, the item detail
// with its mystery chest, prize list and mission panel), the mystery chest menu, the starting
// skier and slope pickers, the daily challenge and the mission summary. Each menu keeps its
// contents on a "Panel" child whose Transition the menu shows while it is open. The title's menus
// and the catalogue's characters are wired in WireShopMenus.
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    // The shop's tabs: object name, label key, then the item sets it lists. The first is the
    // default.
    private static readonly string[][] s_shopTabs =
    {
        new[] { "Tab_Upgrades", "SHOP_TAB_UPGRADES", "upgrade" },
        new[] { "Tab_PowerUps", "SHOP_TAB_POWERUPS", "singleuse" },
        new[] { "Tab_Missions", "SHOP_TAB_MISSIONS", "missionskip" },
        new[] { "Tab_Costumes", "SHOP_TAB_COSTUMES", "costume" },
        new[] { "Tab_Characters", "SHOP_TAB_CHARACTERS", "character", "starting_skier" },
        new[] { "Tab_Slopes", "SHOP_TAB_SLOPES", "slope" },
        new[] { "Tab_Gifts", "SHOP_TAB_GIFTS", "giftbag" },
        new[] { "Tab_Coins", "SHOP_LIST_TITLE1", "coinpack" },
        new[] { "Tab_Gems", "SHOP_LIST_TITLE6", "gempack" },
    };

    /// <summary>
    /// Builds the shop's menus under the menu root in a fixed order. The list entry prefab comes
    /// first because the shop and the mystery chest menu both list items with it. The shop is built
    /// before the skier and slope pickers because both keep a reference to it. Everything else is
    /// wired later in WireShopMenus, which looks these objects up by the names given here.
    /// </summary>
    static partial void BuildShopMenus()
    {
        // One prefab serves both the shop's item list and the chest menu's boost list. It is built
        // once and handed to both builders below.
        ShopItem itemPrefab = ShopItemPrefab();
        ShopMenu shop = ShopBuildShopMenu(itemPrefab);
        ShopBuildMysteryChestMenu(itemPrefab);
        // The pickers get the ShopMenu object built just above rather than looking it up by name.
        ShopBuildStartingSkierMenu(shop);
        ShopBuildStartingSlopeMenu(shop);
        ShopBuildDailyChallengeMenu();
        ShopBuildAchievementSummaryMenu();
    }

    /// <summary>
    /// Runs after the build step. It finds objects by the names the build methods gave them
    /// ("ShopMenu", "MysteryChestMenu", "AchievementSummaryMenu", "StartingSkierMenu"), plus the
    /// scene's "ItemManager", so renaming one of them there breaks the lookup here. It fills the
    /// Game's menu slots, gives the skier picker the title menu, and adds the parts that depend on
    /// the catalogue.
    /// </summary>
    static partial void WireShopMenus()
    {
        Game.shopMenu = Find<ShopMenu>("ShopMenu");
        Game.mysteryChestMenu = Find<MysteryChestMenu>("MysteryChestMenu");
        Game.achievementSummaryMenu = Find<AchievementSummaryMenu>("AchievementSummaryMenu");

        StartingSkierMenu skierMenu = Find<StartingSkierMenu>("StartingSkierMenu");
        // "MainMenu" is built by the title part, so this wiring also has to follow that build.
        Set(skierMenu, "mainMenu", Find<MainMenu>("MainMenu"));

        // One button per character of the catalogue, beside the skiers.
        Transform characterRoot = skierMenu.transform.Find("Panel/CharacterButtons");
        // The path resolves because ShopMenuObject names the panel "Panel" and
        // ShopBuildStartingSkierMenu adds the empty "CharacterButtons" node under it. Buttons
        // follow the item order of the "character" set, and an empty set adds none.
        foreach (Item character in Find<ItemManager>("ItemManager").GetItemSet("character").items)
        {
            // Each button object takes the item's name, so two items with the same name give two
            // same-named objects under the root.
            StartingCharacterButton button = ButtonScript<StartingCharacterButton>(character.name, characterRoot);
            // The Name label's key is the item's displayName. Lock and Selected are handed to the
            // button as GameObjects rather than as labels.
            LocalizedLabel("Name", button.transform, character.displayName);
            Set(button, "m_item", character);
            Set(button, "m_lock", LocalizedLabel("Lock", button.transform, "ITEM_LOCKED").gameObject);
            Set(button, "m_selectedMark", LocalizedLabel("Selected", button.transform, "GUI_SELECTED").gameObject);
        }

        // The chest menu's coin banner opens the shop.
        GameObject banner = Game.mysteryChestMenu.transform.Find("Panel/CoinBanner").gameObject;
        // Reads Game.shopMenu, which is assigned at the top of this method, so this line must stay
        // after it. The BoxCollider on the banner was added when the chest menu was built.
        Set(banner.AddComponent<MenuButton>(), "m_menu", Game.shopMenu);
    }

    // ---- The shop ------------------------------------------------------------------------------

    private static ShopMenu ShopBuildShopMenu(ShopItem itemPrefab)
    {
        Transform panel;
        // ShopMenuObject hands back the menu's "Panel" transform through the out parameter, and
        // every part of the shop below is parented to it.
        ShopMenu shop = ShopMenuObject<ShopMenu>("ShopMenu", out panel);
        LocalizedLabel("Title", panel, "GUI_SHOP");

        Transform tabRoot = Node("Tabs", panel).transform;
        ShopTabButton[] tabs = new ShopTabButton[s_shopTabs.Length];
        // One tab per row of s_shopTabs, created in table order.
        for (int i = 0; i < tabs.Length; i++)
        {
            UIButton button = ShopButton(s_shopTabs[i][0], tabRoot, null, null, s_shopTabs[i][1]);
            ShopTabButton tab = button.gameObject.AddComponent<ShopTabButton>();
            // Skip(2) drops the object name and the label key, leaving only the item sets. For the
            // Characters row that is { "character", "starting_skier" }; for the Upgrades row it is
            // { "upgrade" }.
            Set(tab, "m_categories", s_shopTabs[i].Skip(2).ToArray());
            Set(tab, "m_shopMenu", shop);
            GameObject mark = Add<UISprite>("ActiveMark", button.transform).gameObject;
            // The active mark starts hidden and is handed to the tab as m_activeMark.
            mark.SetActive(false);
            Set(tab, "m_activeMark", mark);
            // Stored in table order, so tabs[0] is the Upgrades row.
            tabs[i] = tab;
        }

        // The purse, hidden while the mission panel plays after a mission skip.
        Transition banner = Add<Transition>("CurrencyBanner", panel);
        // Both purse labels pass true to read the profile's currency. Only the coin label is kept,
        // because ShopChestPanel below uses it as the in-shop chest's coin label and coin target.
        CurrencyLabel coins = ShopCurrencyLabel("Coins", banner.transform, Currency.Coin, true);
        ShopCurrencyLabel("Gems", banner.transform, Currency.Gem, true);

        // The list gets the shared prefab and this shop. The chest menu's boost list is built the
        // same way but with no shop.
        ShopItemList list = ShopList("ShopItemList", panel, itemPrefab, shop);

        // The detail sits at the right of the screen.
        ShopAnchor anchor = Add<ShopAnchor>("ShopAnchor", panel);
        // The detail hangs under the ShopAnchor rather than directly under the panel. Its
        // transform, d, is the parent of all the detail's parts below.
        ShopItemDetail detail = Add<ShopItemDetail>("ShopItemDetail", anchor.transform);
        Transform d = detail.transform;
        Set(detail, "m_shopMenu", shop);
        // These are the same item sets the last two rows of s_shopTabs list, Tab_Coins and
        // Tab_Gems.
        Set(detail, "m_currencyItemSets", new[] { "coinpack", "gempack" });

        Transition image = Add<Transition>("Image", d);
        // The item image and the flare share this one Transition, which the detail holds as
        // m_imageTransition.
        Set(detail, "m_imageTransition", image);
        Set(detail, "m_itemImage", Add<UITexture>("ItemImage", image.transform));
        // The glow behind the equipped item.
        Set(detail, "m_fx_flare", Add<UISprite>("Flare", image.transform).gameObject);
        Set(detail, "m_itemDescription", Label("Description", d, ""));
        Set(detail, "m_consumeableCount", Label("Count", d, ""));
        Set(detail, "m_achievementStarGrid", Add<UIGrid>("AchievementStars", d));

        // Built with no target, method or localised key. The detail gets both the button and its
        // empty Label.
        UIButton action = Button("ActionButton", d, null, null);
        Set(detail, "m_actionButton", action);
        Set(detail, "m_actionButtonLabel", Label("Label", action.transform, ""));
        Set(detail, "m_restoreButton", ShopButton("RestoreButton", d, null, null, "GUI_RESTORE_PURCHASES"));
        // deleteAdObj is a plain empty node with no components added here.
        Set(detail, "deleteAdObj", Node("DeleteAd", d));

        CharacterTokenHelp tokenHelp = Add<CharacterTokenHelp>("CharacterTokenHelp", d);
        Set(tokenHelp, "m_tokenSprite", Add<UISprite>("Token", tokenHelp.transform));
        Set(tokenHelp, "m_tokenCounter", Label("Counter", tokenHelp.transform, ""));
        LocalizedLabel("Help", tokenHelp.transform, "PUSH_DESC1");
        // The token help is built with its sprite, counter and PUSH_DESC1 help text, deactivated,
        // then handed to the detail.
        tokenHelp.gameObject.SetActive(false);
        Set(detail, "m_characterTokenHelp", tokenHelp);

        // The mystery chest item's prize list, behind its own button.
        UIButton prizeButton = ShopButton("PrizeListButton", d, detail, "ShowPrizeList", "GUI_PRIZE_LIST");
        // The Transition goes on the button's own object and is given to the detail separately
        // from the button.
        Set(detail, "m_prizeListButtonTransition", prizeButton.gameObject.AddComponent<Transition>());
        Set(detail, "m_prizeList", ShopPrizeList(panel, detail, "HidePrizeList"));

        // The missions a skip item completes, and the summary played after buying one.
        Set(detail, "m_achievementPanel", ShopAchievementPanel(d));
        // Only the purse banner built above is listed here.
        Set(detail, "m_currencyBannerTransitions", new[] { banner });

        // The chest opened in place when a mystery chest is bought here.
        Set(detail, "m_mysteryChestPanel", ShopChestPanel(panel, MysteryChestPanel.ExitType.Shop, coins));

        // The shop's references are set last, once every part exists. Reordering s_shopTabs
        // changes which tab becomes m_defaultTab.
        Set(shop, "m_tabs", tabs);
        Set(shop, "m_defaultTab", tabs[0]);
        Set(shop, "m_itemList", list);
        Set(shop, "m_itemDetail", detail);
        Set(shop, "m_backButton", ShopBackButton(panel));
        return shop;
    }

    /// <summary>An entry of a shop list, drawn by its parts; its button centres it in the
    /// list.</summary>
    private static ShopItem ShopItemPrefab()
    {
        // The BoxCollider and UIButton let the entry take clicks, because NGUI raycasts against
        // colliders.
        ShopItem item = Prefab<ShopItem>("ShopItem");
        item.gameObject.AddComponent<BoxCollider>();
        item.gameObject.AddComponent<UIButton>();
        ShopItemParts(item);

        // The centred entry grows, the one it replaces shrinks back.
        Set(item, "m_growTween", ShopScaleTween(item.gameObject, Vector3.one, Vector3.one * 1.2f));
        Set(item, "m_shrinkTween", ShopScaleTween(item.gameObject, Vector3.one * 1.2f, Vector3.one));
        return item;
    }

    /// <summary>The parts ShopItem draws an item with: name, icon, price tag, upgrade notches,
    /// token count, lock and equipped marks.</summary>
    private static void ShopItemParts(ShopItem item)
    {
        // Also used for MiniShopItem prefabs and for the finish menu's coin doubler ShopItem, so a
        // part added here appears on all three.
        Transform t = item.transform;
        Set(item, "m_woodPanel", Add<UISprite>("WoodPanel", t));
        Set(item, "m_smallImage", Add<UITexture>("Icon", t));
        Set(item, "m_name", Label("Name", t, ""));

        // Price, currency icon and discount share the Tag node, which the item receives as m_tag.
        GameObject tag = Node("Tag", t);
        Set(item, "m_tag", tag);
        Set(item, "m_price", Label("Price", tag.transform, ""));
        Set(item, "m_currency", Add<UISprite>("Currency", tag.transform));
        Set(item, "m_discount", Label("Discount", tag.transform, ""));

        GameObject upgradeBar = Node("UpgradeBar", t);
        // The array size fixes the notch count at five, named Notch0 to Notch4 under UpgradeBar.
        UISprite[] notches = new UISprite[5];
        for (int i = 0; i < notches.Length; i++)
            notches[i] = Add<UISprite>("Notch" + i, upgradeBar.transform);
        Set(item, "m_upgradeBar", upgradeBar);
        Set(item, "m_upgradeNotches", notches);

        GameObject tokens = Node("Tokens", t);
        // The Tokens node holds the token sprite and its counter label.
        Set(item, "m_tokenDisplay", tokens);
        Set(item, "m_tokenSprite", Add<UISprite>("Token", tokens.transform));
        Set(item, "m_tokenCounter", Label("Counter", tokens.transform, ""));

        Set(item, "m_selectSprite", Add<UISprite>("Equipped", t));
        Set(item, "m_LockSprite", Add<UISprite>("Lock", t));
    }

    private static ShopItemList ShopList(string name, Transform parent, ShopItem itemPrefab, ShopMenu shop)
    {
        // The list gets the entry prefab, its shop menu and a "Grid" node as m_grid. The shop
        // passes itself here; the chest menu's boost list passes null for shop.
        ShopItemList list = Add<ShopItemList>(name, parent);
        Set(list, "m_itemPrefab", itemPrefab);
        Set(list, "m_shopMenu", shop);
        Set(list, "m_grid", Node("Grid", list.transform).transform);
        return list;
    }

    // ---- Mystery chests ------------------------------------------------------------------------

    private static void ShopBuildMysteryChestMenu(ShopItem itemPrefab)
    {
        Transform panel;
        // The chest menu has the same menu-plus-"Panel" shape as the shop.
        MysteryChestMenu menu = ShopMenuObject<MysteryChestMenu>("MysteryChestMenu", out panel);
        LocalizedLabel("Title", panel, "SHOP_LIST_TITLE11");

        // The coins shown here count up as coin prizes fly in.
        CurrencyLabel coins = ShopCurrencyLabel("CoinBanner", panel, Currency.Coin, false);
        // The BoxCollider on the coin label becomes the chest's coinBanner. WireShopMenus later
        // adds a MenuButton to this same "CoinBanner" object. Its false flag means this label does
        // not read the profile currency, unlike the shop's purse.
        BoxCollider coinBanner = coins.gameObject.AddComponent<BoxCollider>();
        // This chest uses ExitType.PostGame. The coin label is both its coinLabel and, through
        // ShopChestPanel, its giveCoinTarget.
        MysteryChestPanel chest = ShopChestPanel(panel, MysteryChestPanel.ExitType.PostGame, coins);
        chest.coinBanner = coinBanner;
        Set(menu, "m_mysteryChestPanel", chest);

        // The commentator reads out the free daily box.
        GUICommentator commentator = Add<GUICommentator>("Commentator", panel);
        Transition bubble = Add<Transition>("Bubble", commentator.transform);
        // The bubble Transition is the commentator's transition and holds the text label. The face
        // sprite sits beside it and is given three expression sprite names.
        commentator.transition = bubble;
        Set(commentator, "m_label", Label("Text", bubble.transform, ""));
        Set(commentator, "m_face", Add<UISprite>("Face", commentator.transform));
        Set(commentator, "m_expressionSprites", new[] { "CommentatorHappy", "CommentatorSad", "CommentatorScared" });
        chest.guiCommentator = commentator;

        MysteryChestBuyButton buy = Add<MysteryChestBuyButton>("BuyButtons", panel);
        buy.mysteryChestPanel = chest;
        // Buy one calls OnClickOne and buy ten calls OnClickTen on the MysteryChestBuyButton. The
        // ten button has no localised label; its empty label is handed over as tenBuyLabel.
        UIButton buyOne = ShopButton("BuyOne", buy.transform, buy, "OnClickOne", "GUI_MYSTERY_BUY_ONE");
        UIButton buyTen = Button("BuyTen", buy.transform, buy, "OnClickTen");
        buy.tenBuyLabel = Label("Label", buyTen.transform, "");
        // Both buy buttons go into blockButtons, and the back button goes into blockButtonBack
        // below.
        chest.blockButtons = new[] { buyOne, buyTen };

        // The boosts, which prizes add to.
        ShopItemList boosts = ShopList("Boosts", panel, itemPrefab, null);
        // The boost list has no shop and starts on "singleuse", the same set the Power-ups tab
        // lists.
        Set(boosts, "m_startCategories", new[] { "singleuse" });
        chest.boosts = boosts;

        // ShopBackButton returns the MenuBackButton. GetComponent fetches the UIButton that
        // ShopButton created on the same object.
        chest.blockButtonBack = new[] { ShopBackButton(panel).GetComponent<UIButton>() };
    }

    /// <summary>The chest screen: a tap on the chest opens a box and shows the prize; the prize
    /// list behind its button.</summary>
    private static MysteryChestPanel ShopChestPanel(Transform parent, MysteryChestPanel.ExitType exitType, CurrencyLabel coinLabel)
    {
        // Shared by both chests; only exitType and coinLabel differ between callers. coinLabel
        // must not be null, because its transform is read for giveCoinTarget.
        MysteryChestPanel chest = Add<MysteryChestPanel>("MysteryChestPanel", parent);
        Transform c = chest.transform;
        // The collider covers the whole chest panel, so taps on the chest reach it.
        chest.gameObject.AddComponent<BoxCollider>();
        chest.exitType = exitType;
        chest.coinLabel = coinLabel;
        chest.giveCoinTarget = coinLabel.transform;

        // The spiral scales from 0 to 1 over 0.3 s. It starts disabled, so it does not play as
        // soon as the object wakes.
        TweenScale spiral = Add<TweenScale>("Spiral", c);
        spiral.from = Vector3.zero;
        spiral.to = Vector3.one;
        spiral.duration = 0.3f;
        spiral.enabled = false;
        chest.spiralTweenScale = spiral;

        // The closed chest node holds the chest texture, the instructions and the counter. It is
        // the only entry in chestTransitions.
        Transform closed = Node("Chest", c).transform;
        chest.mysteryChestTexture = Add<UITexture>("ChestImage", closed);
        chest.instructions = LocalizedLabel("Instructions", closed, "GUI_MYSTERY_CHEST_INSTRUCTIONS");
        chest.counter = Label("Counter", closed, "");
        chest.chestTransitions = new[] { new MysteryChestPanel.TransitionData { transform = closed } };

        // The reward node holds the prize's own node, its name banner and text, and the subtitle.
        // It is the only entry in rewardTransitions.
        Transform reward = Node("Reward", c).transform;
        chest.rewardNode = Node("RewardNode", reward).transform;
        chest.rewardNameBanner = Node("RewardNameBanner", reward);
        chest.rewardText = Label("RewardName", chest.rewardNameBanner.transform, "");
        chest.subtitle = Label("Subtitle", reward, "");
        chest.rewardTransitions = new[] { new MysteryChestPanel.TransitionData { transform = reward } };

        chest.giveCurrencyNode = Node("GiveCoins", c).transform;
        // The ParticleSystem sits on the GiveCoins node, which is also giveCurrencyNode.
        chest.giveCoinEffect = chest.giveCurrencyNode.gameObject.AddComponent<ParticleSystem>();

        UIButton prizeButton = ShopButton("PrizeButton", c, chest, "ShowPrizeList", "GUI_PRIZE_LIST");
        chest.prizeButtonTransition = prizeButton.gameObject.AddComponent<Transition>();
        // The list is parented to the chest panel and closes through HidePrizeList on the chest.
        // Its open button calls ShowPrizeList.
        chest.prizeList = ShopPrizeList(c, chest, "HidePrizeList");
        // Here the list's close button shows only while the list is opened on an owned box.
        Transition closeTransition = chest.prizeList.transform.Find("CloseButton").gameObject.AddComponent<Transition>();
        Set(closeTransition, "m_autoShow", false);
        chest.backButtonTransition = closeTransition;
        return chest;
    }

    /// <summary>The prizes a mystery box can hold: the jackpot, then rows of rare and common
    /// prizes; its "CloseButton" calls closeMethod on closeTarget.</summary>
    private static MysteryPrizeList ShopPrizeList(Transform parent, MonoBehaviour closeTarget, string closeMethod)
    {
        // The list gets its own Transition with m_autoShow off, which it keeps as list.transition.
        MysteryPrizeList list = Add<MysteryPrizeList>("PrizeList", parent);
        Transform t = list.transform;
        list.transition = list.gameObject.AddComponent<Transition>();
        Set(list.transition, "m_autoShow", false);
        LocalizedLabel("Title", t, "GUI_PRIZE_LIST");

        Transform jackpot = Node("Jackpot", t).transform;
        // The jackpot block has an image, a name and a description, each empty until filled.
        list.jackpotTexture = Add<UITexture>("Image", jackpot);
        list.jackpotTitle = Label("Name", jackpot, "");
        list.jackpotDescription = Label("Description", jackpot, "");

        // The list turns on as many rows as the box has rarities below the jackpot.
        list.prizeGroupNode = Node("PrizeGroups", t).transform;
        // Rare then common, added to m_prizeGroups in that order under the PrizeGroups node.
        list.m_prizeGroups.Add(ShopPrizeGroup("RarePrizes", list.prizeGroupNode, "GUI_PRIZE_RARE"));
        list.m_prizeGroups.Add(ShopPrizeGroup("CommonPrizes", list.prizeGroupNode, "GUI_PRIZE_COMMON"));

        // Both callers pass "HidePrizeList", on the shop detail and on the chest panel
        // respectively.
        ShopButton("CloseButton", t, closeTarget, closeMethod, "GUI_BACK");
        return list;
    }

    private static MysteryPrizeGroup ShopPrizeGroup(string name, Transform parent, string key)
    {
        // A group gets only its heading label here.
        MysteryPrizeGroup group = Add<MysteryPrizeGroup>(name, parent);
        LocalizedLabel("Label", group.transform, key);
        return group;
    }

    // ---- Missions ------------------------------------------------------------------------------

    /// <summary>The active missions with a done mark each, the stars of the completed ones, the
    /// summary heading and the all-complete celebration.</summary>
    private static AchievementSummaryPanel ShopAchievementPanel(Transform parent)
    {
        // Built twice, once inside the shop detail and once on the summary menu, so two panels
        // carry this name.
        AchievementSummaryPanel panel = Add<AchievementSummaryPanel>("AchievementSummaryPanel", parent);
        Transform t = panel.transform;

        Transition summary = Add<Transition>("Summary", t);
        // The summary heading sits on its own Transition with m_autoShow off.
        Set(summary, "m_autoShow", false);
        LocalizedLabel("Title", summary.transform, "GUI_MISSIONS");
        Set(panel, "m_summaryTransition", summary);

        // Read at build time, so the AchievementManager must already be in the scene. With a count
        // of 3, the loops make Mission0 to Mission2, each with a Tick label, and Star0 to Star2. A
        // count of 0 gives empty arrays.
        int count = Find<AchievementManager>("AchievementManager").activeAchievementCount;
        AchievementList list = Add<AchievementList>("AchievementList", t);
        UILabel[] descriptions = new UILabel[count];
        GameObject[] ticks = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            descriptions[i] = Label("Mission" + i, list.transform, "");
            // Here the tick is the localised label "GUI_MISSION_DONE"; the HUD's mission popup
            // uses a "Tick" sprite instead.
            ticks[i] = LocalizedLabel("Tick", descriptions[i].transform, "GUI_MISSION_DONE").gameObject;
        }
        Set(list, "m_descriptions", descriptions);
        Set(list, "m_ticks", ticks);
        panel.achievementList = list;

        Transition rank = Add<Transition>("Rank", t);
        Set(rank, "m_autoShow", false);
        // One star per active mission, on the Rank Transition, which has m_autoShow off.
        UISprite[] stars = new UISprite[count];
        for (int i = 0; i < count; i++)
            stars[i] = Add<UISprite>("Star" + i, rank.transform);
        Set(panel, "m_stars", stars);
        // The panel gets sprite names for filled and empty stars, not sprites.
        Set(panel, "m_filledStarSprite", "StarFilled");
        Set(panel, "m_emptyStarSprite", "StarEmpty");
        panel.rankTransition = rank;

        AllAchievementCompletePanel allComplete = Add<AllAchievementCompletePanel>("AllComplete", t);
        LocalizedLabel("Label", allComplete.transform, "GUI_ACHIEVMENTS_COMPLETE");
        // The all-complete panel is built inactive and handed over as allAchievementComplete.
        allComplete.gameObject.SetActive(false);
        panel.allAchievementComplete = allComplete;
        return panel;
    }

    private static void ShopBuildAchievementSummaryMenu()
    {
        Transform panel;
        // The summary menu reuses ShopAchievementPanel on its own panel and adds a continue button
        // that calls OnContinuePress.
        AchievementSummaryMenu menu = ShopMenuObject<AchievementSummaryMenu>("AchievementSummaryMenu", out panel);
        menu.achievementSummaryPanel = ShopAchievementPanel(panel);
        ShopButton("ContinueButton", panel, menu, "OnContinuePress", "GUI_CONTINUE");
    }

    // ---- Starting skier and slope --------------------------------------------------------------

    private static void ShopBuildStartingSkierMenu(ShopMenu shop)
    {
        Transform panel;
        StartingSkierMenu menu = ShopMenuObject<StartingSkierMenu>("StartingSkierMenu", out panel);
        LocalizedLabel("Title", panel, "GUI_CHOOSE_SKIER");
        // Left empty here; WireShopMenus fills it with one StartingCharacterButton per catalogue
        // character.
        Node("CharacterButtons", panel);

        // The prefab gets a collider, an icon and Lock and Selected labels. The menu receives it
        // together with the "SkierButtons" node.
        StartingSkierButton prefab = Prefab<StartingSkierButton>("StartingSkierButton");
        prefab.gameObject.AddComponent<BoxCollider>();
        Set(prefab, "m_icon", Add<UITexture>("Icon", prefab.transform));
        Set(prefab, "m_lock", LocalizedLabel("Lock", prefab.transform, "ITEM_LOCKED").gameObject);
        Set(prefab, "m_selectedMark", LocalizedLabel("Selected", prefab.transform, "GUI_SELECTED").gameObject);

        Set(menu, "shopMenu", shop);
        Set(menu, "skierSelectionButtons", Node("SkierButtons", panel).transform);
        Set(menu, "startingSkierButtonPrefab", prefab);
        // The layout vectors are a start offset of (-400, 150), a step of 160 along x per item and
        // -200 along y per row. StartingSkierMenu decides how they combine.
        Set(menu, "offset", new Vector3(-400f, 150f, 0f));
        Set(menu, "itemOffset", new Vector3(160f, 0f, 0f));
        Set(menu, "rowOffset", new Vector3(0f, -200f, 0f));
        // The returned back button is not kept.
        ShopBackButton(panel);
    }

    private static void ShopBuildStartingSlopeMenu(ShopMenu shop)
    {
        Transform panel;
        // The slope picker follows the same menu-plus-"Panel" pattern and also holds a reference
        // to the shop.
        StartingSlopeMenu menu = ShopMenuObject<StartingSlopeMenu>("StartingSlopeMenu", out panel);
        LocalizedLabel("Title", panel, "GUI_CHOOSE_SLOPE");
        Transform slopes = Node("SlopeButtons", panel).transform;
        Set(menu, "shopMenu", shop);
        Set(menu, "slopeSelectionButtons", slopes);

        // The chosen slope shows on the big button; the others (up to the four the layouts
        // place) can be picked.
        menu.majorButton = ShopSlopeButton("CurrentSlope", slopes, false);
        // Four clickable buttons, Slope0 to Slope3, are added to menu.buttons after the
        // unclickable major button.
        for (int i = 0; i < 4; i++)
            menu.buttons.Add(ShopSlopeButton("Slope" + i, slopes, true));
        ShopBackButton(panel);
    }

    /// <summary>
    /// clickable only decides the BoxCollider; without one, NGUI delivers no taps to the button.
    /// </summary>
    private static StartingSlopeButton ShopSlopeButton(string name, Transform parent, bool clickable)
    {
        StartingSlopeButton button = Add<StartingSlopeButton>(name, parent);
        if (clickable)
            button.gameObject.AddComponent<BoxCollider>();
        Set(button, "m_icon", Add<UITexture>("Icon", button.transform));
        Set(button, "m_lock", LocalizedLabel("Lock", button.transform, "ITEM_LOCKED").gameObject);
        Set(button, "m_selectedMark", LocalizedLabel("Selected", button.transform, "GUI_SELECTED").gameObject);
        return button;
    }

    // ---- Daily challenge -----------------------------------------------------------------------

    private static void ShopBuildDailyChallengeMenu()
    {
        Transform panel;
        // Built with the same menu-plus-"Panel" pattern as the others.
        DailyChallengeMenu menu = ShopMenuObject<DailyChallengeMenu>("DailyChallengeMenu", out panel);
        LocalizedLabel("Title", panel, "GUI_DAILY_CHALLENGE");

        // Today's food and the ingredients found so far.
        GameObject active = Node("ActiveChallenge", panel);
        menu.activeChallenge = active;
        // The instructions start empty, and ingredients go under their own node.
        menu.instructions = Label("Instructions", active.transform, "");
        menu.ingredientNode = Node("Ingredients", active.transform).transform;

        // After today's food: the time until the next one.
        GameObject waiting = Node("WaitingForChallenge", panel);
        // The waiting node holds a fixed caption and an empty countdown label.
        menu.waitingForChallenge = waiting;
        LocalizedLabel("Label", waiting.transform, "GUI_DAILY_CHALLENGE_NEXT");
        menu.countdown = Label("Countdown", waiting.transform, "");

        // A reward a day, the last one the jackpot.
        menu.rewardNode = Node("Rewards", panel).transform;
        // The per-day prefab and the jackpot item built on the panel both pass through
        // ShopRewardItem, so they carry the same parts.
        menu.rewardItemPrefab = ShopRewardItem(Prefab<DailyMenuRewardItem>("DailyMenuRewardItem"));
        menu.jackpotRewardItem = ShopRewardItem(Add<DailyMenuRewardItem>("JackpotReward", panel));
        ShopBackButton(panel);
    }

    /// <summary>
    /// Fills a reward item with a day label, an icon, and the Next and Won marks as GameObjects.
    /// </summary>
    private static DailyMenuRewardItem ShopRewardItem(DailyMenuRewardItem item)
    {
        Transform t = item.transform;
        Set(item, "m_dayLabel", Label("Day", t, ""));
        Set(item, "m_icon", Add<UITexture>("Icon", t));
        Set(item, "m_selectedMark", LocalizedLabel("Next", t, "GUI_DAILY_REWARD_NEXT").gameObject);
        Set(item, "m_achievedMark", LocalizedLabel("Won", t, "GUI_DAILY_REWARD_WON").gameObject);
        return item;
    }

    // ---- Building blocks -----------------------------------------------------------------------

    /// <summary>A menu under the menu root, with the "Panel" that shows while it is open.</summary>
    private static T ShopMenuObject<T>(string name, out Transform panel) where T : Menu
    {
        // Added under MenuRoot. The "Panel" Transition is returned through out, and paths such as
        // "Panel/CharacterButtons" and "Panel/CoinBanner" in WireShopMenus depend on that name.
        T menu = Add<T>(name, MenuRoot);
        panel = Add<Transition>("Panel", menu.transform).transform;
        return menu;
    }

    /// <summary>A button with a localised label, calling method on target when given.</summary>
    private static UIButton ShopButton(string name, Transform parent, MonoBehaviour target, string method, string key)
    {
        // Unlike TitleButton, this adds the localised label even when key is null.
        UIButton button = Button(name, parent, target, method);
        LocalizedLabel("Label", button.transform, key);
        return button;
    }

    private static MenuBackButton ShopBackButton(Transform parent)
    {
        // The MenuBackButton goes on the same object as the UIButton, and it is the MenuBackButton
        // that gets returned.
        return ShopButton("BackButton", parent, null, null, "GUI_BACK").gameObject.AddComponent<MenuBackButton>();
    }

    private static CurrencyLabel ShopCurrencyLabel(string name, Transform parent, Currency currency, bool useProfileCurrency)
    {
        UILabel label = Label(name, parent, "");
        // The CurrencyLabel sits on the label's object and is given the label, the currency and
        // the profile flag. TitleCurrencyLabel does the same but is fixed to coins.
        CurrencyLabel currencyLabel = label.gameObject.AddComponent<CurrencyLabel>();
        Set(currencyLabel, "m_label", label);
        Set(currencyLabel, "m_currency", currency);
        Set(currencyLabel, "m_useProfileCurrency", useProfileCurrency);
        return currencyLabel;
    }

    /// <summary>A scale tween, played by code (so it starts disabled).</summary>
    private static TweenScale ShopScaleTween(GameObject go, Vector3 from, Vector3 to)
    {
        TweenScale tween = go.AddComponent<TweenScale>();
        tween.from = from;
        tween.to = to;
        // The tween runs 0.2 s, matching both of ShopItemPrefab's grow and shrink tweens.
        tween.duration = 0.2f;
        tween.enabled = false;
        return tween;
    }
}
