// The item catalogue: ItemManager's item sets and consumables, every item a prefab under the
// inactive Prefabs root (selecting one makes an active copy), with the skier players the starting
// skiers spawn. Also the game data kept on the managers: the missions, the level names, the daily
// food and its rewards. Names are the ones the game's code looks up; display texts are locale keys.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    private const string ProductIdPrefix = "com.turner.atskisafari.";

    // The model the mystery chest shows for a prize it gives.
    private static GameObject s_rewardModel;

    // The plain skiers (no animal), which mount the animals met on the slope.
    private static readonly List<PlayerSkier> s_plainSkiers = new List<PlayerSkier>();

    static partial void BuildCatalogue()
    {
        ItemManager itemManager = Add<ItemManager>("ItemManager", Managers);
        s_rewardModel = Prefab<UIReward>("RewardModel").gameObject;
        s_plainSkiers.Clear();

        // Consumables: the boosts used in a run, and the mystery chests.
        CoinMagnet coinMagnet = Prefab<CoinMagnet>("CoinMagnet");
        coinMagnet.duration = 10f;
        Consumable blueBoost = CatalogueConsumable("Booster_SuperBlueBoost", 5f);
        Consumable comboMultiplier = CatalogueConsumable("ComboIncreaseMultiplier", 15f);
        Consumable headstart = CatalogueConsumable("StartingSkierOverride_Rocket", 3f);
        MysteryContainer commonChest = Prefab<MysteryContainer>("MysteryContainer_Common");
        commonChest.rarity = MysteryItem.Rarity.Common;
        MysteryContainer rareChest = Prefab<MysteryContainer>("MysteryContainer_Rare");
        rareChest.rarity = MysteryItem.Rarity.Rare;
        // The common one first: the prize list shows the first container when none is owned.
        itemManager.consumables = new Consumable[] { coinMagnet, blueBoost, comboMultiplier, headstart, commonChest, rareChest };

        // Characters. BMO also comes in the BMO gift pack; Fionna takes the tokens of mystery
        // chests and login rewards.
        Item_Character finn = CatalogueItem<Item_Character>("Character_Finn", "CHARACTER_FINN", Currency.Coin, 0);
        finn.character = Character.Finn;
        Item_Character bmo = CatalogueItem<Item_Character>("Character_BMO", "CHARACTER_BMO", Currency.Gem, 150);
        bmo.character = Character.BMO;
        Item_Character fionna = CatalogueItem<Item_Character>("Character_Fionna", "CHARACTER_FIONNA", Currency.CharacterToken1, 100);
        fionna.character = Character.Fionna;

        // Slopes: the first is free, the others are sold as store products (map1 to map4).
        Slope defaultSlope = CatalogueSlope("Slope_Default", "SLOPE_DEFAULT", null, "high_scores", new Color(1f, 1f, 1f));
        Slope mysteryMountain = CatalogueSlope("Slope_MysteryMountain", "SLOPE_MYSTERYMOUNTAIN", "map1", "slope_mysterymountain", new Color(0.6f, 0.4f, 1f));
        Slope iceKingdom = CatalogueSlope("Slope_IceKingdom", "SLOPE_ICEKINGDOM", "map2", "slope_icekingdom", new Color(0.5f, 0.9f, 1f));
        Slope fireKingdom = CatalogueSlope("Slope_FireKingdom", "SLOPE_FIREKINGDOM", "map3", "slope_firekingdom", new Color(1f, 0.5f, 0.2f));
        Slope dungeon = CatalogueSlope("Slope_Dungeon", "SLOPE_DUNGEON", "map4", "slope_dungeon", new Color(0.5f, 0.5f, 0.5f));

        // Starting skiers, each with its players for the three characters and an upgrade. The
        // animal riders are bought with gems once their slope is owned. Arguments: name, slope
        // needed, gems, top speed, flaps in the air.
        List<Item> startingSkiers = new List<Item>();
        List<Item> upgrades = new List<Item>();
        PlayerSkier[] plainSkiers = CatalogueStartingSkier("Default", null, 0, 20f, 1, startingSkiers, upgrades);
        s_plainSkiers.AddRange(plainSkiers);
        CatalogueStartingSkier("Penguin", iceKingdom, 30, 22f, 1, startingSkiers, upgrades);
        CatalogueStartingSkier("IceBull", iceKingdom, 50, 24f, 1, startingSkiers, upgrades);
        CatalogueStartingSkier("Warthog", mysteryMountain, 30, 22f, 2, startingSkiers, upgrades);
        CatalogueStartingSkier("Bear", mysteryMountain, 50, 21f, 2, startingSkiers, upgrades);
        CatalogueStartingSkier("FlameGuard", fireKingdom, 60, 24f, 2, startingSkiers, upgrades);
        CatalogueStartingSkier("Flambit", fireKingdom, 60, 22f, 3, startingSkiers, upgrades);
        CatalogueStartingSkier("Skeleton", dungeon, 70, 23f, 2, startingSkiers, upgrades);
        CatalogueStartingSkier("Bugbear", dungeon, 80, 25f, 2, startingSkiers, upgrades);
        CatalogueStartingSkier("Skelewolf", dungeon, 100, 26f, 3, startingSkiers, upgrades);

        // Costumes, bought with coins.
        Item_Skin defaultCostume = CatalogueItem<Item_Skin>("Costume_Finn_Default", "COSTUME_FINN_DEFAULT", Currency.Coin, 0);
        defaultCostume.materialName = "Finn";
        Item_Skin princeCostume = CatalogueItem<Item_Skin>("Costume_Finn_prince", "COSTUME_FINN_PRINCE", Currency.Coin, 8000);
        princeCostume.materialName = "Finn";
        princeCostume.textureName = "finn_prince";
        Item_Skin wizardCostume = CatalogueItem<Item_Skin>("Costume_Finn_Wizard", "COSTUME_FINN_WIZARD", Currency.Coin, 15000);
        wizardCostume.materialName = "Finn";
        wizardCostume.textureName = "finn_wizard";

        // Single-use items, bought with coins. The mystery chest comes first.
        Item_ConsumableMysteryChest mysteryChest = CatalogueItem<Item_ConsumableMysteryChest>("MysteryBox_1", "MYSTERYBOX", Currency.Coin, 1000);
        mysteryChest.consumable = commonChest;
        Item_Consumable coinMagnetItem = CatalogueBoost("Booster_CoinMagnet_1", "COINMAGNET", coinMagnet, 150);
        Item_Consumable blueBoostItem = CatalogueBoost("Booster_SuperBlueBoost_1", "SUPERBLUEBOOST", blueBoost, 500);
        Item_Consumable headstartItem = CatalogueBoost("Booster_Headstart_1", "HEADSTART", headstart, 300);
        Item_Consumable comboItem = CatalogueBoost("Gizmo_ComboIncreaseMultipler", "COMBOMULTIPLIER", comboMultiplier, 400);

        // Skipping one of the active missions.
        List<Item> missionSkips = new List<Item>();
        for (int i = 0; i < Find<AchievementManager>("AchievementManager").activeAchievementCount; i++)
        {
            Item_SkipMission skip = CatalogueItem<Item_SkipMission>("MissionSkip_" + (i + 1), "MISSIONSKIP_" + (i + 1), Currency.Coin, 2000);
            skip.description = "ITEM_MISSIONSKIP_DESC";
            skip.invalidDescription = "ITEM_MISSIONSKIP_INVALID";
            skip.missionIndex = i;
            missionSkips.Add(skip);
        }

        // Prizes: what mystery chests, gifts and daily rewards give; they are not sold alone.
        Item_CurrencyPackDiscrete coins250 = CataloguePrize("Prize_Coins_250", "COINS_250", Currency.Coin, 250);
        Item_CurrencyPackDiscrete coins500 = CataloguePrize("Prize_Coins_500", "COINS_500", Currency.Coin, 500);
        Item_CurrencyPackDiscrete coins1000 = CataloguePrize("Prize_Coins_1000", "COINS_1000", Currency.Coin, 1000);
        Item_CurrencyPackDiscrete coins2000 = CataloguePrize("Prize_Coins_2000", "COINS_2000", Currency.Coin, 2000);
        Item_CurrencyPackDiscrete gems5 = CataloguePrize("Prize_Gems_5", "GEMS_5", Currency.Gem, 5);
        Item_CurrencyPackDiscrete gems10 = CataloguePrize("Prize_Gems_10", "GEMS_10", Currency.Gem, 10);
        Item_CurrencyPackDiscrete gems50 = CataloguePrize("Prize_Gems_50", "GEMS_50", Currency.Gem, 50);
        gems50.description = "PRIZE_GEMS_50_DESC";
        Item_CurrencyPackDiscrete tokens10 = CataloguePrize("Prize_Tokens_10", "TOKENS_10", Currency.CharacterToken1, 10);
        Item_MysteryContainer rareChestPrize = Prefab<Item_MysteryContainer>("Prize_RareBox");
        rareChestPrize.displayName = "PRIZE_RAREBOX";
        rareChestPrize.iconTextureName = "gui_prize_rarebox";
        rareChestPrize.mysteryContainer = rareChest;
        // A common box to keep (not opened at once): the daily challenge's fourth-day reward.
        Item_MysteryContainerCollectable boxPrize = Prefab<Item_MysteryContainerCollectable>("Prize_MysteryBox");
        boxPrize.displayName = "ITEM_MYSTERYBOX";
        boxPrize.iconTextureName = "gui_item_mysterybox";
        boxPrize.mysteryContainer = commonChest;
        boxPrize.count = 1;
        foreach (Item boost in new Item[] { coinMagnetItem, blueBoostItem, headstartItem })
            boost.uiRewardData.prefab = s_rewardModel;

        commonChest.items = new MysteryItem[]
        {
            CataloguePrizeDraw(coins250, MysteryItem.Rarity.Common, 40),
            CataloguePrizeDraw(coins500, MysteryItem.Rarity.Common, 25),
            CataloguePrizeDraw(coinMagnetItem, MysteryItem.Rarity.Common, 15),
            CataloguePrizeDraw(blueBoostItem, MysteryItem.Rarity.Common, 10),
            CataloguePrizeDraw(gems5, MysteryItem.Rarity.Rare, 6),
            // The rare box is the common box's jackpot: the prize list shows its jackpot prize.
            CataloguePrizeDraw(rareChestPrize, MysteryItem.Rarity.Jackpot, 4),
        };
        rareChest.items = new MysteryItem[]
        {
            CataloguePrizeDraw(coins2000, MysteryItem.Rarity.Common, 30),
            CataloguePrizeDraw(headstartItem, MysteryItem.Rarity.Common, 20),
            CataloguePrizeDraw(gems10, MysteryItem.Rarity.Rare, 25),
            CataloguePrizeDraw(tokens10, MysteryItem.Rarity.Rare, 20),
            CataloguePrizeDraw(gems50, MysteryItem.Rarity.Jackpot, 5),
        };

        // Coin packs and the coin doubler.
        Item_CoinDoubler coinDoubler = CatalogueProduct<Item_CoinDoubler>("Product_CoinDoubler", "COINDOUBLER", "double", 12);
        Item_CurrencyPackDiscrete[] coinPacks =
        {
            CataloguePack("Product_HandfulCoinPack", "COINPACK_HANDFUL", "coin1", 2, Currency.Coin, 2000),
            CataloguePack("Product_SmallCoinPack", "COINPACK_SMALL", "coin3", 4, Currency.Coin, 5000),
            CataloguePack("Product_LargeCoinPack", "COINPACK_LARGE", "coin4", 6, Currency.Coin, 10000),
            CataloguePack("Product_CarfulCoinPack", "COINPACK_CARFUL", "coin5", 12, Currency.Coin, 24000),
            CataloguePack("Product_MegaCoinPack", "COINPACK_MEGA", "coin6", 25, Currency.Coin, 75000),
        };
        List<Item> coinPackItems = new List<Item>();
        coinPackItems.Add(coinDoubler);
        coinPackItems.AddRange(coinPacks);

        // Gem packs; the handful pack (first) is the quick buy of the second chance.
        Item[] gemPacks =
        {
            CataloguePack("Product_HandfulGemPack", "GEMPACK_HANDFUL", "gem1", 2, Currency.Gem, 10),
            CataloguePack("Product_SmallGemPack", "GEMPACK_SMALL", "gem2", 4, Currency.Gem, 25),
            CataloguePack("Product_LargeGemPack", "GEMPACK_LARGE", "gem3", 6, Currency.Gem, 50),
            CataloguePack("Product_CarfulGemPack", "GEMPACK_CARFUL", "gem4", 12, Currency.Gem, 120),
            CataloguePack("Product_MegaGemPack", "GEMPACK_MEGA", "gem5", 25, Currency.Gem, 375),
        };

        // Gift packs. The map gifts unlock their two slopes and add coins themselves. The newcomer
        // pack sells for 0.1 yuan; its cost is 1, as a real-money item needs a cost above 0.
        Item_GiftOne freshmanGift = CatalogueProduct<Item_GiftOne>("Product_GiftOnePack", "GIFT_FRESHMAN", "freshman", 1);
        freshmanGift.contents = new Item[] { coins2000, coinMagnetItem, blueBoostItem, headstartItem };
        Item_MapGift mapGift = CatalogueProduct<Item_MapGift>("Product_GiftMapPack", "GIFT_MAPPACK", "mapbag3", 12);
        Item_MapGift2 mapGift2 = CatalogueProduct<Item_MapGift2>("Product_GiftMapPack2", "GIFT_MAPPACK2", "mapbag6", 12);
        Item_GiftAdventure adventureGift = CatalogueProduct<Item_GiftAdventure>("Product_GiftCoinDoublePack", "GIFT_ADVENTURE", "adventure", 12);
        adventureGift.contents = new Item[] { coinDoubler, princeCostume };
        Item_Gift bmoGift = CatalogueProduct<Item_Gift>("Product_GiftBimoPack", "GIFT_BMO", "bmo", 12);
        bmoGift.contents = new Item[] { bmo, gems10 };
        // The slope-and-coins bundles: not sold on Android, where each slope is a product of its
        // own; buying the slope marks its bundle owned (ShopItemDetail.DealWithGiftUnlockRelate).
        Item[] slopeBundles =
        {
            CatalogueSlopeBundle<Item_Slope_Combination_Mysterymountains>("Product_Slope_Combination_MysteryMountain", "COMBO_MYSTERYMOUNTAIN"),
            CatalogueSlopeBundle<Item_Slope_Combination_Icekingdom>("Product_Slope_Combination_IceKingdom", "COMBO_ICEKINGDOM"),
            CatalogueSlopeBundle<Item_Slope_Combination_Firekingdom>("Product_Slope_Combination_FireKingdom", "COMBO_FIREKINGDOM"),
            CatalogueSlopeBundle<Item_Slope_Combination_Dungeon>("Product_Slope_Combination_Dungeon", "COMBO_DUNGEON"),
        };
        List<Item> gifts = new List<Item> { freshmanGift, mapGift, mapGift2, adventureGift, bmoGift };
        gifts.AddRange(slopeBundles);

        // Sold outside the shop: ten chests (and a rare one) from the chest menu, and the reward
        // of an activation code.
        Item_TenMysteryBox tenChests = CatalogueProduct<Item_TenMysteryBox>("Product_MysteryBoxTen", "MYSTERYBOX_TEN", "draw", 4);
        tenChests.androidcost = 4;
        Item_ActiveCode activeCodeGift = CatalogueItem<Item_ActiveCode>("ActiveCode_Gift", "ACTIVECODE_GIFT", Currency.Coin, 0);
        activeCodeGift.contents = new Item[] { coins1000, gems10 };

        // The second chance, paid in gems; each use in a run costs more.
        Item_SecondChance secondChance = CatalogueItem<Item_SecondChance>("Gizmo_SecondChance", "SECONDCHANCE", Currency.Gem, 5);
        secondChance.costs = new int[] { 5, 10, 20 };
        secondChance.finnSecondChancePlayerPrefab = CatalogueJetpack("Jetpack_Finn", plainSkiers[(int)Character.Finn]);
        secondChance.bmoSecondChancePlayerPrefab = CatalogueJetpack("Jetpack_BMO", plainSkiers[(int)Character.BMO]);
        secondChance.fionaSecondChancePlayerPrefab = CatalogueJetpack("Jetpack_Fionna", plainSkiers[(int)Character.Fionna]);

        // "character" comes before "starting_skier": a starting skier reads the character when
        // it is selected. Sets of things that are bought rather than worn select nothing (-1).
        itemManager.itemSets = new ItemSet[]
        {
            CatalogueSet("character", 0, finn, bmo, fionna),
            CatalogueSet("starting_skier", 0, startingSkiers.ToArray()),
            CatalogueSet("slope", 0, defaultSlope, mysteryMountain, iceKingdom, fireKingdom, dungeon),
            CatalogueSet("costume", 0, defaultCostume, princeCostume, wizardCostume),
            CatalogueSet("upgrade", -1, upgrades.ToArray()),
            CatalogueSet("singleuse", -1, mysteryChest, coinMagnetItem, blueBoostItem, headstartItem, comboItem),
            CatalogueSet("missionskip", -1, missionSkips.ToArray()),
            CatalogueSet("giftbag", -1, gifts.ToArray()),
            CatalogueSet("coinpack", -1, coinPackItems.ToArray()),
            CatalogueSet("gempack", -1, gemPacks),
            // The finish menu offers items[1] of "product": the coin doubler.
            CatalogueSet("product", -1, adventureGift, coinDoubler),
            CatalogueSet("hideitem", -1, tenChests, activeCodeGift),
            CatalogueSet("gizmo", -1, secondChance),
            // The skis worn: the selected copy sets PlayerSkier's drag and grip ratios.
            CatalogueSet("skis", 0, CatalogueItem<Item_Skis>("Skis_Default", "SKIS_DEFAULT", Currency.Coin, 0)),
        };

        BuildMissionsAndLevels();
        BuildDailyFood(new Item[] { coins500, coinMagnetItem, coins1000, boxPrize, gems10 });
    }

    static partial void WireCatalogue()
    {
        // The plain skiers may ride every animal of the slope (the world part's mount triggers).
        List<string> categories = new List<string>();
        foreach (PlayerInteractionTrigger trigger in Prefabs.GetComponentsInChildren<PlayerInteractionTrigger>(true))
        {
            if (!string.IsNullOrEmpty(trigger.category) && !categories.Contains(trigger.category))
                categories.Add(trigger.category);
        }
        foreach (PlayerSkier skier in s_plainSkiers)
            skier.allowedMountCategories = categories.ToArray();
    }

    /// <summary>Missions (their object name is the id) and the level titles they lead to.</summary>
    private static void BuildMissionsAndLevels()
    {
        AchievementManager achievementManager = Managers.Find("AchievementManager").GetComponent<AchievementManager>();
        // Id, locale key, the goal in one run, its target and the consumable a use goal names.
        object[,] missions =
        {
            { "Mission_Ski500", "MISSION_SKI_500", Achievement.Goal.Distance, 500f, null },
            { "Mission_Coins100", "MISSION_COINS_100", Achievement.Goal.Coins, 100f, null },
            { "Mission_UseCoinMagnet", "MISSION_USE_COINMAGNET", Achievement.Goal.UseConsumable, 0f, "CoinMagnet" },
            { "Mission_Score5000", "MISSION_SCORE_5000", Achievement.Goal.Score, 5000f, null },
            { "Mission_Ski2000", "MISSION_SKI_2000", Achievement.Goal.Distance, 2000f, null },
        };
        Achievement[] achievements = new Achievement[missions.GetLength(0)];
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i] = Add<Achievement>((string)missions[i, 0], achievementManager.transform);
            achievements[i].description = (string)missions[i, 1];
            achievements[i].goal = (Achievement.Goal)missions[i, 2];
            achievements[i].target = (float)missions[i, 3];
            achievements[i].consumable = (string)missions[i, 4];
        }
        achievementManager.achievements = achievements;

        LevelManager levelManager = Managers.Find("LevelManager").GetComponent<LevelManager>();
        levelManager.levelDescriptors = new LevelManager.LevelDescriptor[3];
        for (int i = 0; i < levelManager.levelDescriptors.Length; i++)
        {
            levelManager.levelDescriptors[i] = new LevelManager.LevelDescriptor();
            levelManager.levelDescriptors[i].name = "LEVEL_NAME_" + (i + 1);
        }
    }

    /// <summary>The dishes of the daily challenge, with their ingredients, and the reward of each
    /// day in a row (the last is the jackpot).</summary>
    private static void BuildDailyFood(Item[] rewards)
    {
        DailyFoodManager dailyFoodManager = Managers.Find("DailyFoodManager").GetComponent<DailyFoodManager>();
        Dictionary<string, Ingredient> ingredients = new Dictionary<string, Ingredient>();
        string[][] foods =
        {
            new string[] { "BaconPancakes", "BACON_PANCAKES", "Bacon", "Egg", "Flour" },
            new string[] { "Spaghetti", "SPAGHETTI", "Noodles", "Tomato", "Cheese" },
            new string[] { "Burrito", "BURRITO", "Tortilla", "Beans", "Cheese" },
        };
        dailyFoodManager.foods = new Food[foods.Length];
        for (int i = 0; i < foods.Length; i++)
        {
            // Name, locale key, then the ingredients.
            Food food = Add<Food>("Food_" + foods[i][0], dailyFoodManager.transform);
            food.displayName = "FOOD_" + foods[i][1];
            Food.IngredientSlot[] slots = new Food.IngredientSlot[foods[i].Length - 2];
            for (int j = 0; j < slots.Length; j++)
            {
                string name = foods[i][j + 2];
                Ingredient ingredient;
                if (!ingredients.TryGetValue(name, out ingredient))
                {
                    ingredient = CatalogueIngredient(name);
                    ingredients[name] = ingredient;
                }
                slots[j] = new Food.IngredientSlot();
                slots[j].ingredient = ingredient;
            }
            Set(food, "m_slots", slots);
            dailyFoodManager.foods[i] = food;
        }
        dailyFoodManager.items = rewards;
    }

    /// <summary>An ingredient, put on the slope in a run, and the icon the daily challenge shows
    /// for it: its name, and a mark once found.</summary>
    private static Ingredient CatalogueIngredient(string name)
    {
        Ingredient ingredient = Prefab<Ingredient>("Ingredient_" + name);
        IngredientIcon icon = Prefab<IngredientIcon>("IngredientIcon_" + name);
        LocalizedLabel("Name", icon.transform, "INGREDIENT_" + name.ToUpperInvariant());
        Set(icon, "m_foundMark", LocalizedLabel("Found", icon.transform, "GUI_INGREDIENT_FOUND").gameObject);
        ingredient.icon = icon;
        // On the slope: a pickup reaching high over the snow, so a skier in a low jump still takes it.
        ingredient.gameObject.AddComponent<SpawnParams>().matchSlopeRotation = false;
        BoxCollider pickup = ingredient.gameObject.AddComponent<BoxCollider>();
        pickup.isTrigger = true;
        pickup.size = new Vector3(2, 16, 1);
        pickup.center = new Vector3(0, 7, 0);
        return ingredient;
    }

    // ---- Catalogue building blocks -------------------------------------------------------------

    /// <summary>An item prefab: display name ITEM_key, description ITEM_key_DESC.</summary>
    private static T CatalogueItem<T>(string name, string key, Currency currency, int cost) where T : Item
    {
        T item = Prefab<T>(name);
        item.displayName = "ITEM_" + key;
        item.description = "ITEM_" + key + "_DESC";
        item.iconTextureName = "gui_item_" + key.ToLowerInvariant();
        item.currency = currency;
        item.cost = cost;
        return item;
    }

    /// <summary>A real-money product; cost is its price in yuan.</summary>
    private static T CatalogueProduct<T>(string name, string key, string shortProductId, int yuan) where T : Item
    {
        T item = CatalogueItem<T>(name, key, Currency.RealMoney, yuan);
        item.productId = ProductIdPrefix + shortProductId;
        return item;
    }

    private static Item_CurrencyPackDiscrete CataloguePack(string name, string key, string shortProductId, int yuan, Currency packCurrency, int amount)
    {
        Item_CurrencyPackDiscrete pack = CatalogueProduct<Item_CurrencyPackDiscrete>(name, key, shortProductId, yuan);
        pack.androidcost = yuan;
        pack.packCurrency = packCurrency;
        pack.amount = amount;
        return pack;
    }

    private static T CatalogueSlopeBundle<T>(string name, string key) where T : Item
    {
        T bundle = CatalogueItem<T>(name, key, Currency.RealMoney, 6);
        bundle.platforms = new ProductPlatform[] { ProductPlatform.ios };
        return bundle;
    }

    private static Slope CatalogueSlope(string name, string key, string shortProductId, string leaderboardId, Color highlightColor)
    {
        Slope slope = shortProductId == null
            ? CatalogueItem<Slope>(name, key, Currency.Coin, 0)
            : CatalogueProduct<Slope>(name, key, shortProductId, 6);
        slope.leaderboardId = leaderboardId;
        slope.startPositionOffset = new Vector3(0f, 1f, 0f);
        slope.sleepingEffectOffset = new Vector3(0f, 0.5f, 0f);
        slope.highlightColor = highlightColor;
        return slope;
    }

    private static Consumable CatalogueConsumable(string name, float duration)
    {
        Consumable consumable = Prefab<Consumable>(name);
        consumable.duration = duration;
        return consumable;
    }

    private static Item_Consumable CatalogueBoost(string name, string key, Consumable consumable, int coins)
    {
        Item_Consumable item = CatalogueItem<Item_Consumable>(name, key, Currency.Coin, coins);
        item.consumable = consumable;
        item.count = 1;
        return item;
    }

    /// <summary>A prize: an amount of a currency, shown by the chest with the reward model.</summary>
    private static Item_CurrencyPackDiscrete CataloguePrize(string name, string key, Currency currency, int amount)
    {
        Item_CurrencyPackDiscrete prize = Prefab<Item_CurrencyPackDiscrete>(name);
        prize.displayName = "PRIZE_" + key;
        prize.iconTextureName = "gui_prize_" + key.ToLowerInvariant();
        prize.packCurrency = currency;
        prize.amount = amount;
        prize.uiRewardData.prefab = s_rewardModel;
        return prize;
    }

    private static MysteryItem CataloguePrizeDraw(Item item, MysteryItem.Rarity rarity, int weight)
    {
        MysteryItem prize = new MysteryItem();
        prize.item = item;
        prize.rarity = rarity;
        prize.weight = weight;
        return prize;
    }

    /// <summary>A starting skier, its player for each character (index = Character) and the
    /// upgrade that gives those players more flaps. Riders need their slope (requiredItem).
    /// Returns the players.</summary>
    private static PlayerSkier[] CatalogueStartingSkier(string skierName, Slope slope, int gems, float maxSpeed, int airFlaps,
        List<Item> startingSkiers, List<Item> upgrades)
    {
        string key = skierName.ToUpperInvariant();
        StartingSkier startingSkier = CatalogueItem<StartingSkier>("StartingSkier_" + skierName, "STARTINGSKIER_" + key, Currency.Gem, gems);
        startingSkier.requiredItem = slope;

        PlayerSkier[] players = new PlayerSkier[3];
        foreach (Character character in new Character[] { Character.Finn, Character.BMO, Character.Fionna })
        {
            PlayerSkier player = PlayerPrefab<PlayerSkier>("Skier_" + skierName + "_" + character);
            player.maxSpeed = maxSpeed;
            player.airFlaps = airFlaps;
            player.upgradeId = skierName;
            player.hasUpgradeBar = true;
            players[(int)character] = player;
        }
        startingSkier.skiers = new Player[] { players[(int)Character.Finn] };
        startingSkier.BMOSkiers = new Player[] { players[(int)Character.BMO] };
        startingSkier.fionnaSkiers = new Player[] { players[(int)Character.Fionna] };
        startingSkiers.Add(startingSkier);

        Item_Upgrade upgrade = CatalogueItem<Item_Upgrade>("Upgrade_" + skierName, "SKIERUPGRADE_" + key, Currency.Coin, 1000);
        upgrade.description = "ITEM_SKIERUPGRADE_DESC";
        upgrade.requiredItem = startingSkier;
        Upgrade levels = upgrade.gameObject.AddComponent<Upgrade>();
        levels.playerSkierPrefab = players[(int)Character.Finn];
        levels.levels = new int[] { 1000, 2500, 5000 };
        upgrade.upgradeParams = levels;
        upgrades.Add(upgrade);
        return players;
    }

    /// <summary>The second chance's jetpack: it flies while lift is held, then leaves the
    /// character's plain skier to carry on.</summary>
    private static PlayerSkierMounted CatalogueJetpack(string name, PlayerSkier dismounted)
    {
        PlayerSkierMounted jetpack = PlayerPrefab<PlayerSkierMounted>(name);
        jetpack.liftAcceleration = 40f;
        jetpack.detachDelay = 3f;
        jetpack.dismountedPlayerPrefab = dismounted;
        jetpack.hasUpgradeBar = true;
        return jetpack;
    }

    private static ItemSet CatalogueSet(string name, int defaultIndex, params Item[] items)
    {
        ItemSet set = new ItemSet();
        set.name = name;
        set.defaultIndex = defaultIndex;
        set.items = items;
        return set;
    }
}
