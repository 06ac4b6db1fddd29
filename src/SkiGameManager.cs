/*
 * Runs one ski session from title screen to finish. It owns the State machine that Update advances
 * each frame, the score, distance and coin counters, and the menu changes at start, pause,
 * avalanche death and restart. StartSkiing pushes the in-game menu, schedules SpawnPlayer, places
 * the avalanches and enters Spawning; Update moves to Playing once a player exists. An avalanche
 * hit leads either to the second chance menu or to HitByAvalanche, which ends in FinishedShop or
 * Finished. Restart sets Restarting plus two flags, then Update calls Reset, whose off/on toggle
 * sends OnEnable back to Initialising, where the world is rebuilt and the flags pick title, shop
 * or auto-start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Guide;

public class SkiGameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the one other objects reach.
    /// </summary>
    public static SkiGameManager Instance;
    public PlatformManager platformManagerPrefab;
    public NTP ntpPrefab;
    public Normerix1Manager normerix1ManagerPrefab;

    /// <summary>
    /// The Idle state draws from this pool at random. An empty array turns ambient spawning off.
    /// </summary>
    public SpawnParams[] startingAmbientSpawns;
    /// <summary>
    /// Range in seconds for the gap between ambient spawns. Random.Range draws from it in OnEnable
    /// and again after each spawn.
    /// </summary>
    public float startingAmbientSpawnDelayMin = 2.0f;
    public float startingAmbientSpawnDelayMax = 10.0f;

    public float restartDelay = 0.5f;
    public GameObject sleepingEffect;

    /// <summary>
    /// Queued when the world is rebuilt, at the saved best distance rounded up, and only when that
    /// distance is above zero.
    /// </summary>
    public SpawnParams bestDistanceSign;

    public Attachment playerDefaultAttachmentPrefab;
    public Player secondChancePlayerPrefab;

    public string defaultName = "DEFAULT_NAME";
    public string leaderboardId = "high_scores";

    /// <summary>
    /// Points for each whole unit of forward progress, multiplied by the current combo (at least 1)
    /// in UpdateDistanceScore.
    /// </summary>
    public float scorePerDistance = 1.0f;
    public float scorePerCollectable = 10.0f;
    public int coinMultiplier = 1;

    public Avalanche avalanchePrefab;
    public Avalanche[] backgroundAvalanchePrefabs;
    /// <summary>
    /// Added to the start x to place every avalanche; a negative value puts them behind the player.
    /// </summary>
    public float avalancheStartDistance = -200.0f;

    public float finishDelay = 2.0f;

    public Sound startSound;
    public MusicInterface titleMusic;

    /// <summary>
    /// The order of these values matters: Started uses &gt;= Playing and Finished uses &gt;=
    /// Finished, so FinishedShop counts as started but not finished.
    /// </summary>
    public enum State
    {
        Initialising,
        Idle,
        Spawning,
        Playing,
        Paused,
        FinishedShop,
        Finished,
        Restarting
    }

    /// <summary>
    /// SetState calls this before running its per-state work, so listeners see the new state before
    /// counters are reset or scores saved.
    /// </summary>
    public delegate void OnStateChangedDelegate(SkiGameManager.State newState);
    public OnStateChangedDelegate OnStateChanged;

    public delegate void OnAddStyleDelegate(float points, int combo, string styleDescription);
    public OnAddStyleDelegate OnAddStyle;

    public delegate void OnSetScoreDelegate(float points, bool highlight);
    public OnSetScoreDelegate OnSetScore;

    public delegate void OnBreakComboDelegate();
    public OnBreakComboDelegate OnBreakCombo;

    public System.Action<int> OnCoinCollected;

    public Player.SimplePlayerDelegate OnPlayerSpawn;

    public Player.SimplePlayerDelegate OnSecondChance;

    public Player.SimplePlayerDelegate OnDieByAvalanche;

    public Player.SimplePlayerDelegate OnPlayerInputPressed;

    public System.Action<int> OnFriendBeaten;

    /// <summary>
    /// Called at the top of every Update, whatever the state.
    /// </summary>
    public event dosomething m_eventUpdate;

    /// <summary>
    /// QuickSki sets the auto-start flag and Shop sets the reopen-shop flag. Title and QuickTitle
    /// set neither, so Reset picks between the title and the achievement summary.
    /// </summary>
    public enum RestartMode
    {
        Title,
        QuickTitle,
        QuickSki,
        Shop
    }

    public Menu titleMenu;
    public Menu inGameMenu;
    public Menu shopMenu;
    public Menu pauseMenu;
    public HighScoreMenu highScoreMenu;
    public Menu mysteryChestMenu;
    public Menu achievementSummaryMenu;
    public Menu finishShopMenu;
    public Menu finishMenu;
    public Menu secondChanceMenu;
    public MiniShopMenu miniShopMenu;

    public GameObject ktmessageObj;
    public GameObject ktliteObject;
    public GameObject gmgObject;

    private MenuManager m_menuManager;

    private State m_state = State.Initialising;
    /// <summary>
    /// Bit 16 (3 + 13) stands for the space key, so keyboard and touches share one mask.
    /// </summary>
    private int m_fingers; //bitfield of fingers currently pressed. First 3 bits are reserved for mouse indices
    /// <summary>
    /// Both flags are set only by Restart. They are read by Reset and by the Initialising branch of
    /// Update, which clears the shop flag after use.
    /// </summary>
    private bool m_restartToShop;
    private bool m_autoStartSkiing;
    private Vector3 m_startPos;
    private float m_startingAmbientSpawnTimer;
    private GameObject m_sleepingEffectInstance;
    private GameObject m_startingAnimal;

    /// <summary>
    /// Whole units moved along x from m_startPos, floored, so the score only moves on whole-unit
    /// steps.
    /// </summary>
    private float m_currentDistance;
    private float m_currentTime;
    private float m_score;
    private bool isHighScore;
    private int m_currentRank;
    private Profile.LeaderboardEntry m_highScoreEntry;
    private int m_numRestarts;
    private int m_sessionCoinCount;
    /// <summary>
    /// Several coins in one frame give a single OnCoinCollected call with the running total; the
    /// Playing branch of Update clears this flag after the call.
    /// </summary>
    private bool m_coinsThisFrame;

    private StartingSkier startingSkier;

    private SpawnManager[] m_spawnManagers;
    private Terrain[] m_terrains;

    /// <summary>
    /// Looked up by hierarchy path in Start; either can be null if the path is not found.
    /// </summary>
    private Transform coinMagnet;
    private Transform booster;

    /// <summary>
    /// Reports false whatever m_state holds.
    /// </summary>
    public bool Initialising { get { return false; } }
    public bool TitleScreenActive { get { return m_menuManager != null && m_menuManager.CurrentMenu() == titleMenu; } }
    /// <summary>
    /// The setter changes the stack only when a menu manager exists and the shop's position differs
    /// from the request, and it calls GameState.Synchronise before each push or pop.
    /// </summary>
    public bool ShowShop
    {
        get { return m_menuManager != null && m_menuManager.CurrentMenu() == shopMenu; }
        set
        {
            if (value)
            {
                if (m_menuManager != null && m_menuManager.CurrentMenu() != shopMenu)
                {
                    GameState.Synchronise();
                    m_menuManager.Push(shopMenu);
                }
            }
            else
            {
                if (m_menuManager != null && m_menuManager.CurrentMenu() == shopMenu)
                {
                    GameState.Synchronise();
                    m_menuManager.PopMenu();
                }
            }
        }
    }
    public bool AutoStartSkiing { get { return m_autoStartSkiing; } }
    public bool PopupEnabled
    {
        get { return false; } 
        set { }
    }
    public bool Started { get { return m_state >= State.Playing; } }
    public bool Playing { get { return m_state == State.Playing; } }
    public bool Finished { get { return m_state >= State.Finished; } }
    public State CurrentState { get { return m_state; } }
    public int NumRestarts { get { return m_numRestarts; } }
    
    /// <summary>
    /// Setting true freezes Time.timeScale and enters Paused from any state. Setting false returns
    /// to Playing only if the state was Paused, and always sets timeScale back to 1.
    /// </summary>
    public bool Paused
    {
        get { return m_state == State.Paused; }
        set
        {
            if (value)
            {
                Time.timeScale = 0;
                SetState(State.Paused);
            }
            else if(!value)
            {
                if (m_state == State.Paused)
                    SetState(State.Playing);
                Time.timeScale = 1;
            }
        }
    }

    public float CurrentDistance { get { return m_currentDistance; } }
    public float CurrentScore { get { return m_score; } }
    public bool IsHighScore { get { return isHighScore; } }

    public Vector3 StartPos { get { return m_startPos; } }
    public int SessionCoinCount { get { return m_sessionCoinCount; } }

    /// <summary>
    /// The getter first replaces defaultName with the current character's display name, so an empty
    /// saved name falls back to that name, localised. The setter saves an empty string when the
    /// value equals either of the two localised character names, so those names are never stored.
    /// </summary>
    public string LastPlayerName
    {
        get
        {
            defaultName = Item_Character.Instance.displayName;
            string str = PlayerPrefs.GetString("LastPlayerName");
            if (string.IsNullOrEmpty(str))
            {
                str = LocaleManager.Instance.locale.Localise(defaultName);
            }
            return str;
        }
        set {
            if (value != LocaleManager.Instance.locale.Localise("ITEM_CHARACTER_BMO") &&
               value != LocaleManager.Instance.locale.Localise("ITEM_CHARACTER_FINN"))
            { PlayerPrefs.SetString("LastPlayerName", value); }
            else{ PlayerPrefs.SetString("LastPlayerName", string.Empty); }
        }
    }

    private MusicInterface gameMusic;
    public MusicInterface GameMusic {
        get { 
            return gameMusic; 
        }

        set { 
            gameMusic = value; 
        } 
    }

    public void AddInputLock(string id)
    {

    }

    public void RemoveInputLock(string id)
    {

    }

    /// <summary>
    /// Example: value 3, scorePerCollectable 10 and combo 0 (raised to 1 by Max) add 30 points;
    /// with coinMultiplier 2, both the coin currency and the session count grow by 6.
    /// </summary>
    public void IncrementCollectableCount(int value)
    {
        AddScore(value * scorePerCollectable, Mathf.Max(1, StuntManager.Instance.Combo), null);
        GameState.IncrementCurrencyCount(Currency.Coin, coinMultiplier * value);

        m_sessionCoinCount += coinMultiplier * value;
        m_coinsThisFrame = true;
    }

    /// <summary>
    /// Example: points 5 with combo 4 adds 20. OnAddStyle fires only for a non-empty description,
    /// while OnSetScore fires every time with the highlight flag set.
    /// </summary>
    public void AddScore(float points, int combo, string styleDescription)
    {
        m_score += points * combo;
        if(!string.IsNullOrEmpty(styleDescription) && OnAddStyle != null)
            OnAddStyle(points, combo, styleDescription);
        if(OnSetScore != null)
            OnSetScore(m_score, true);
    }

    public void BreakCombo()
    {
        if (OnBreakCombo != null)
        {
            OnBreakCombo();
        }
    }

    public void OnTutorialsShowing()
    {

    }

    public void OnTutorialsHiding()
    {

    }

    /// <summary>
    /// Needs the gizmo set to hold an Item_SecondChance and the gempack set to hold at least one
    /// item. The cost is refreshed first so the gem check compares against the current price; when
    /// neither gems can be bought nor the balance covers the cost, the run ends at once.
    /// </summary>
    public void OnPlayerHitByAvalanche(Player player)
    {
        var gizmoItemSet = ItemManager.Instance.GetItemSet("gizmo");
        Item secondChanceItem = gizmoItemSet.items.FirstOrDefault(i => i is Item_SecondChance);
        secondChanceItem.RefreshCurrentCost();
        var gemSet = ItemManager.Instance.GetItemSet("gempack");
        if (StoreManager.Instance.CanPurchaseItem(gemSet.items[0]) ||
           GameState.GetCurrencyCount(Currency.Gem) >= secondChanceItem.CurrentCostInfo.cost)
        {
            m_menuManager.Push(secondChanceMenu);
        }
        else
        {
            HitByAvalanche(player);   
        }
    }

    /// <summary>
    /// The player goes back to the pool after listeners are told. With the guide disabled the run
    /// passes through FinishedShop; otherwise it goes straight to Finished.
    /// </summary>
    public void HitByAvalanche(Player player)
    {
        if(OnDieByAvalanche != null)
           OnDieByAvalanche(player);

        Pool.Despawn(player.gameObject);

        if (!GuideManager.Instance.Enable)
            FinishShop();
        else
            Finish();
    }

    /// <summary>
    /// Keeps the spawned animal in m_startingAnimal so that SpawnPlayer can despawn it later.
    /// </summary>
    void SpawnAnimal()
    {
        m_startingAnimal = Pool.Spawn(startingSkier.GetAnimal(), m_startPos + startingSkier.animalOffset, Quaternion.identity);
    }

    /// <summary>
    /// The companion voice line plays only when a VOEventSounds instance exists.
    /// </summary>
    private void SpawnCompanion(GameObject prefab, Vector3 offset)
    {    
        Pool.Spawn(prefab, m_startPos + offset, Quaternion.identity);
        VOEventSounds eventSounds = VOEventSounds.Instance;
        if (eventSounds)
            eventSounds.PlaySound(eventSounds.startSoundsCompanion);
    }
    /// <summary>
    /// Run by name through Invoke from StartSkiing, so renaming this method would leave it
    /// uncalled. The starting animal is despawned unless the skier keeps it, and the sleeping
    /// effect is destroyed once the player appears. If gameMusic is null, Debug.Break pauses the
    /// editor before PlayMusic.
    /// </summary>
    void SpawnPlayer()
    {
        StartingSkier skier = Slope.Instance.GetStartingSkier();
        if (m_startingAnimal && !skier.keepAnimalSpawn)
            Pool.Despawn(m_startingAnimal);
       
        Player player = PlayerManager.Spawn(skier.GetSkier(), m_startPos, Quaternion.identity, PlayerManager.PlayerType.Human_1);
        if (playerDefaultAttachmentPrefab)
            player.TryAttach(playerDefaultAttachmentPrefab, false);
        if(OnPlayerSpawn != null)
            OnPlayerSpawn(player);

        Destroy(m_sleepingEffectInstance);          
        
        if(gameMusic == null)
            Debug.Break();
        SoundManager.Instance.PlayMusic(gameMusic);
    }

    /// <summary>
    /// Returns before any other step when the in-game menu is not already on the stack and the push
    /// is refused.
    /// </summary>
    public void StartSkiing()
    {
        if (!m_menuManager.StackContains(inGameMenu))
        {
            if (!m_menuManager.Push(inGameMenu))
                return;
        }

        // Kept for the high score entry written in Finished; analytics gets it cast to char.
        m_currentRank = LevelManager.Instance.CurrentLevel;
        AnalyticsManager.Instance.SendEvent(
            "Start",
            value: 1,
            level: (char)m_currentRank,
            category: "Game_Play",
            metric: "Session"
        );

        startingSkier = Slope.Instance.GetStartingSkier();
        startingSkier.Refresh();

        Item_Skin playerSkin = ItemManager.Instance.GetItemSet("costume").CurrentItem as Item_Skin;
        if(playerSkin)
        {  
            // A companion is spawned after the skin's delay unless the starting skier has a
            // PlayerSkier whose allowed mount categories include the companion's trigger category.
            // With no starting animal, it is always spawned.
            if (playerSkin.companionAnimal)
            {   
                if (startingSkier.GetAnimal())
                {
                    PlayerSkier playerSkierScript = startingSkier.GetSkier().GetComponent<PlayerSkier>();
                    if (playerSkierScript)
                    {
                        bool canMountCompanion = false;
                        foreach (string category in playerSkierScript.allowedMountCategories)
                        {
                            if (category == playerSkin.companionAnimal.GetComponent<PlayerInteractionTrigger>().category)
                            {
                                canMountCompanion = true;
                                break;
                            }
                        }
                        if (!canMountCompanion)
                        {
                            Utils.Invoke(() =>
                                {
                                    SpawnCompanion(playerSkin.companionAnimal, playerSkin.companionSpawnOffset);
                                }, playerSkin.companionSpawnDelay);
                        }
                    }
                }
                else
                {
                    Utils.Invoke(() =>
                        {
                            SpawnCompanion(playerSkin.companionAnimal, playerSkin.companionSpawnOffset);
                        }, playerSkin.companionSpawnDelay);
                }
            }
        }
        else
            Debug.Log("No skin");
        
        // The player appears only after the skier's spawnDelay, so Update waits in Spawning until
        // Player.Instance exists.
        Invoke("SpawnPlayer", startingSkier.spawnDelay);
        
        ItemManager.Instance.MarkCurrentItemsUsed();
        
        LevelManager.Instance.ShowGUI = false;
        
        Terrain avalancheTerrain = Terrain.GetTerrainForLayer(TerrainLayer.Game);
        // Example: start x 10 and avalancheStartDistance -200 give x -190. y is then overwritten
        // with the game terrain's height at that x, and z is taken from the terrain's own depth.
        var avalanchePos = new Vector3(
            m_startPos.x + avalancheStartDistance,
            0,
            avalancheTerrain.transform.position.z
        );
        avalancheTerrain.GetHeight(avalanchePos.x, ref avalanchePos.y);
        Instantiate(avalanchePrefab, avalanchePos, Quaternion.identity);
        
        // Each background avalanche gets the same x but the height and depth of the terrain on its
        // own layer.
        foreach (Avalanche backgroundAvalanche in backgroundAvalanchePrefabs)
        {
            Terrain backgroundAvalancheTerrain = Terrain.GetTerrainForLayer(backgroundAvalanche.terrainLayer);
            var backgroundAvalanchePos = new Vector3(
                m_startPos.x + avalancheStartDistance,
                0,
                backgroundAvalancheTerrain.transform.position.z
            );
            backgroundAvalancheTerrain.GetHeight(backgroundAvalanchePos.x, ref backgroundAvalanchePos.y);
            Instantiate(backgroundAvalanche, backgroundAvalanchePos, Quaternion.identity);
        }

        SoundManager.Instance.PlaySound(startSound);

        AchievementManager.Instance.RefreshAchievementEnable();
        // Entering Spawning resets the combo, the second chance counter and the session coins
        // before the player exists.
        SetState(State.Spawning);
    }

    /// <summary>
    /// Analytics are sent only when restarting from the pause menu with QuickSki or Title.
    /// </summary>
    public void Restart(RestartMode mode)
    {
        if (m_menuManager.CurrentMenu() == pauseMenu)
        {
            string restartEventName = null;
            switch (mode)
            {
                case RestartMode.QuickSki:
                    restartEventName = "RestartSki";
                    break;
                case RestartMode.Title:
                    restartEventName = "RestartHome";
                    break;
            }
            if (!string.IsNullOrEmpty(restartEventName))
            {
                AnalyticsManager.Instance.SendEvent(
                    restartEventName,
                    value: 1,
                    level: (char)LevelManager.Instance.CurrentLevel,
                    category: "Game_Play",
                    metric: "Session"
                );
            }
        }

        MenuManager.Instance.FlashTransition();

        // The actual teardown runs in Reset on the next Update. The flags set just below are in
        // place by then, even though SetState runs first.
        SetState(State.Restarting);
        m_autoStartSkiing = false;
        m_restartToShop = false;
        switch (mode)
        {
            case RestartMode.Title:
                break;
            case RestartMode.QuickTitle:
                break;
            case RestartMode.Shop:
                m_restartToShop = true;
                SoundManager.Instance.PlayMusic(titleMusic);
                break;
            case RestartMode.QuickSki:
                m_autoStartSkiing = true;
                break;
        }
    }

    public void Finish()
    {
        SetState(State.Finished);
    }

    public void FinishShop()
    {
        SetState(State.FinishedShop);
    }

    /// <summary>
    /// Rebuilds terrains and spawners without touching state, menus or score.
    /// </summary>
    public void ReloadSlope()
    {
        DisableWorld();
        EnableWorld();
    }

    /// <summary>
    /// Turning the object off and on runs OnEnable, which zeroes distance, score and time and sets
    /// Initialising, so the next Update rebuilds the world. Menus are picked in this order:
    /// auto-start keeps only the in-game menu, then the shop flag, then any completed active
    /// achievement, then the title.
    /// </summary>
    public void Reset()
    {
        DisableWorld();

        Destroy(m_sleepingEffectInstance);
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        if (m_autoStartSkiing)
        {
            m_menuManager.PopTo(inGameMenu);
        }
        else if (m_restartToShop)
        {
            //quick-open the shop
            m_menuManager.PopToAndPush(titleMenu, shopMenu);
        }
        else if (AchievementManager.Instance.ActiveAchievements.Any(a => a.IsComplete))
        {
            m_menuManager.PopToAndPush(titleMenu, achievementSummaryMenu);
        }
        else
        {
            m_menuManager.PopTo(titleMenu);
        }
    }

    /// <summary>
    /// Uses the terrain and spawn manager arrays cached in Start, so objects created after Start
    /// are not disabled here.
    /// </summary>
    void DisableWorld()
    {
        if (Avalanche.Instance)
        {
	        Destroy(  Avalanche.Instance.gameObject );
        }

        foreach (SpawnManager sm in m_spawnManagers)
            sm.enabled = false;
        Skier.DisableAllSkiers();
        foreach (Terrain t in m_terrains)
            t.enabled = false;

        if (DistanceSpawner.Instance)
            DistanceSpawner.Instance.enabled = false;
        StuntManager.Instance.Reset();
        AchievementManager.Instance.ReloadActiveAchievements();

        if (CreditsSpawner.Instance)
            CreditsSpawner.Instance.enabled = false;

        PlayerManager.RemovePlayer(PlayerManager.PlayerType.Human_1);

        if (m_sleepingEffectInstance)
            Destroy(m_sleepingEffectInstance);
    }

    /// <summary>
    /// Each terrain builds its first chunks before the spawn managers are turned back on. The
    /// sleeping effect is recreated at x 0 on the game terrain's height plus the slope's offset,
    /// and is parented to this object.
    /// </summary>
    void EnableWorld()
    {
        foreach (Terrain t in m_terrains)
        {
            t.enabled = true;
            t.GenerateInitialChunks();
        }

        foreach (SpawnManager sm in m_spawnManagers)
            sm.enabled = true;

        if (DistanceSpawner.Instance)
            DistanceSpawner.Instance.enabled = true;
        if(CreditsSpawner.Instance)
            CreditsSpawner.Instance.enabled = true;

        Vector3 sleepingAnimalSpawnPos = Vector3.zero;
        Terrain animalTerrain = Terrain.GetTerrainForLayer(TerrainLayer.Game);
        animalTerrain.GetHeight(0, ref sleepingAnimalSpawnPos.y);
        Destroy(m_sleepingEffectInstance);
        m_sleepingEffectInstance = Instantiate(sleepingEffect, sleepingAnimalSpawnPos + Slope.Instance.sleepingEffectOffset, Quaternion.identity) as GameObject;
        m_sleepingEffectInstance.transform.parent = transform;
    }

    /// <summary>
    /// Indices past the end are clamped to the last entry; a negative index is not clamped.
    /// </summary>
    public void SpawnStartingAmbientAnimal(int index)
    {
        index = Mathf.Min(startingAmbientSpawns.Length - 1, index);
        SpawnParams spawnParams = startingAmbientSpawns[index];

        Terrain animalTerrain = Terrain.GetTerrainForLayer(TerrainLayer.Game);
        // The spawn point is the bottom-left viewport corner at the terrain's depth, moved left by
        // rightClearance. Example: camera z -10 and terrain z 0 give a distance of 10.
        float cameraDistance = Mathf.Abs(animalTerrain.transform.position.z - Camera.main.transform.position.z);
        Vector3 spawnPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, cameraDistance));
        spawnPos.x -= spawnParams.rightClearance;
        
        Vector3 normal = Vector3.up;
        animalTerrain.GetHeightAndNormal(spawnPos.x, ref spawnPos.y, ref normal, false);
        spawnPos.y += spawnParams.terrainHeightOffset;

        Quaternion rotation = Quaternion.identity;
        if(spawnParams.matchSlopeRotation)
            rotation = Quaternion.LookRotation(Vector3.forward, normal); 

        SpawnManager.SpawnFlags flags = SpawnManager.SpawnFlags.MatchSlopeSlide | SpawnManager.SpawnFlags.Ambient;
        SpawnManager.ForegroundInstance.ManualSpawn(spawnParams, spawnPos, rotation, flags);

        // Each spawn restarts the countdown, so spawns keep coming for as long as the state stays
        // Idle.
        m_startingAmbientSpawnTimer = Random.Range(startingAmbientSpawnDelayMin, startingAmbientSpawnDelayMax);
    }

    public void StopAmbientSpawns()
    {
        // A countdown of float.MaxValue stays above zero in practice until OnEnable or the next
        // spawn sets it again.
        m_startingAmbientSpawnTimer = float.MaxValue;
    }

    /// <summary>
    /// Called only while Idle.
    /// </summary>
    void UpdateStartingAmbientSpawns()
    {
        if (startingAmbientSpawns.Length == 0)
            return;
        
        m_startingAmbientSpawnTimer -= Time.deltaTime;
        if (m_startingAmbientSpawnTimer <= 0) 
        {
            SpawnStartingAmbientAnimal(Random.Range(0, startingAmbientSpawns.Length));
        }
    }

    void UpdateDistanceScore()
    {
        if (Player.Instance)
        {
            // Example: player x 57.8 and start x 10 give 47. If the previous distance was 45,
            // delta 2 adds 2 × scorePerDistance × combo. A zero or negative delta adds nothing but
            // still updates the stored distance.
            float newDist = Mathf.FloorToInt(Player.Instance.transform.position.x - m_startPos.x);
            float delta = newDist - m_currentDistance;
            m_currentDistance = newDist;
            if (delta > 0)
            {
                m_score += delta * scorePerDistance * Mathf.Max(1, StuntManager.Instance.Combo);
            }

            if(OnSetScore != null)
                OnSetScore(m_score, false);
        }
    }

    /// <summary>
    /// Sets the field, notifies listeners, then runs the work for the new state; a state's work can
    /// itself call SetState, as FinishedShop does.
    /// </summary>
    void SetState(State state)
    {
        m_state = state;

        if(OnStateChanged != null)
            OnStateChanged(state);

        switch (m_state)
        {
            case State.Initialising:
                break;

            case State.Spawning:
                DailyFoodManager.Instance.RefreshCurrentFood();
                StuntManager.Instance.Reset();
                Item_SecondChance.ResetCounter();
                m_sessionCoinCount = 0;
                if (OnSetScore != null)
                    OnSetScore(CurrentScore, false);
                
                m_coinsThisFrame = true;
                break;

            case State.Playing:
                AudioListener.volume = 1;                
                break;

            // Progress is saved each time the game pauses.
            case State.Paused:
                GameState.Save();
                break;

            case State.Finished:
                {
                    SocialManager.Instance.Authenticate(false);
                    SoundManager.Instance.FinishMusic();
                    PlayerManager.RemovePlayer(PlayerManager.PlayerType.Human_1);

                    // The 3 is passed as given to GameState.IsHighScore. A qualifying run is
                    // stored under leaderboardId with the current player name and the rank saved
                    // at start.
                    isHighScore = GameState.IsHighScore(3, leaderboardId, m_score);
                    if (isHighScore)
                    {
                        m_highScoreEntry = GameState.AddHighScore(leaderboardId, LastPlayerName, m_score, m_currentRank);
                        if(Application.platform == RuntimePlatform.IPhonePlayer)
                            GameState.AddHighScore("com.normerix1.SkiAT.lb.bestdistance", LastPlayerName, m_score, m_currentRank);
                        
                    }                    

                    // Shows either a high score menu or the post-game menu.
                    CheckBeatenScores(isHighScore);
                    
                    // Example: 130 seconds of play gives 2 (from 2.17) to TotalMinutesPlayed and
                    // 13 as the End event value.
                    float minutes = m_currentTime / 60;
                    float dur = m_currentTime / 10;
                    AnalyticsManager.Instance.SendEvent(
                        "Coins",
                        value: m_sessionCoinCount,
                        level: (char)LevelManager.Instance.CurrentLevel,
                        category: "Game_Play",
                        metric: "Session"
                    );
                    AnalyticsManager.Instance.SendEvent(
                        "End",
                        value: Mathf.RoundToInt(dur),
                        level: (char)LevelManager.Instance.CurrentLevel,
                        category: "Game_Play",
                        metric: "Session"
                    );
                    GameState.IncrementSummedInt("TotalCoinsCollected", m_sessionCoinCount);
                    GameState.IncrementSummedInt("TotalMinutesPlayed", Mathf.RoundToInt(minutes));
                    GameState.IncrementSummedInt("TotalDistance", Mathf.RoundToInt(m_currentDistance));
                }
                break;

            // finishShopMenu must be a PushMenu, or the cast gives null. For the one channel name
            // compared here, the shop step is skipped and the run goes straight to Finished.
            case State.FinishedShop:
                {
                    string channelName = Normerix1Manager.Instance.GetChannelName();
                    if (channelName != "telecom3")
                    {
                        PushMenu pushMenu = finishShopMenu as PushMenu;
                        pushMenu.m_pushType = PushType.finishShop;
                        pushMenu.SetPushMenu();
                    }
                    else
                    {
                        Instance.Finish();
                    }
                }
                break;

            // Consumables are reset, the music stops and the restart counters grow before Reset
            // runs on the next frame.
            case State.Restarting:
                ItemManager.Instance.ResetConsumables();
                CreditsSpawner.Instance.EnableSpawning = false;
                SoundManager.Instance.StopMusic();
                CommentManager.Instance.IncrementRuns();
                GameState.IncrementSummedInt("Restarts", 1);
                GameState.Synchronise();
                m_numRestarts++;
                break;
        }
    }

    /// <summary>
    /// Checks friend scores first, then the local high score.
    /// </summary>
    private void CheckBeatenScores(bool isLocalHighScore)
    {
        SocialManager socialMgr = SocialManager.Instance;

        socialMgr.UpdateCachedFriendScores();
        if (socialMgr.IsAuthenticated)
        {
            if (socialMgr.CachedFriendScores.ContainsKey(Slope.Instance.leaderboardId))
            {
                List<LeaderboardScore> scores = socialMgr.CachedFriendScores[Slope.Instance.leaderboardId];
                LeaderboardScore beatenSkier = null;

                //find the best score that the player beat - and make sure that the player didn't beat his own score!
                for (int i = scores.Count - 1; i >= 0; i--)
                {
                    if (scores[i].id == SocialManager.Instance.PlayerIdentifier)
                    {
                        beatenSkier = null;
                    }
                    else if (m_score > scores[i].score)
                    {
                        beatenSkier = scores[i];
                    }
                }

                if (beatenSkier != null)
                {
                    GameState.IncrementSummedInt("FriendsBeaten", 1);
                    if(OnFriendBeaten != null)
                        OnFriendBeaten(GameState.GetSummedInt("FriendsBeaten"));
                    m_menuManager.Push(highScoreMenu);
                    highScoreMenu.Setup(LeaderboardUserScope.Friends, m_score, beatenSkier);
                    return;
                }
            }
        }

        // Reached when the player is not authenticated, has no cached list for this slope or beat
        // no friend.
        Debug.Log("isLocalHighScore   "+isLocalHighScore+ " m_highScoreEntry   "+m_highScoreEntry);
        if (isLocalHighScore && m_highScoreEntry != null)
        {
            var entry = new LeaderboardScore
            { 
                name = m_highScoreEntry.name,
                score = m_highScoreEntry.score
            };
            m_menuManager.Push(highScoreMenu);
            highScoreMenu.Setup(LeaderboardUserScope.Local, m_score, entry, m_highScoreEntry);
        }
        else
        {
           // Pushes the post-game menu and logs the result of the push.
           Debug.Log("000000000000000000000000000000"+m_menuManager.Push(GetPostGameMenu()));
        }
    }

    /// <summary>
    /// Order: a mystery chest menu when containers are owned and that menu is not already on top,
    /// then the achievement summary when any active achievement is complete, else the finish menu.
    /// </summary>
    public Menu GetPostGameMenu()
    {
        if (ItemManager.Instance.GetConsumableCount<MysteryContainer>() > 0 && !(MenuManager.Instance.CurrentMenu() is MysteryChestMenu))
            return mysteryChestMenu;

        if (AchievementManager.Instance.ActiveAchievements.Any(a => a.IsComplete))
            return achievementSummaryMenu;

        return finishMenu;
    }

    public static void SendStartupEvents()
    {
        AnalyticsManager.Instance.SendEvent(
            "Game_load_complete",
            category: "Game_Load",
            metric: "Complete"
        );
    }

    /// <summary>
    /// Subscribed in Start; stored scores are submitted only after a successful sign-in.
    /// </summary>
    void OnAuthenticateFinished(bool success)
    {
        if (success)
            GameState.SubmitScores();
    }

    /// <summary>
    /// Creates the platform, NTP and Normerix1Manager objects from prefabs only when none is found
    /// in the scene.
    /// </summary>
    void Awake()
    {
        Instance = this;

        Shader.SetGlobalFloat("_GlobalMipBias", -1);

        if (!PlatformManager.Instance)
        {
            PlatformManager preFabManager = Instantiate(platformManagerPrefab) as PlatformManager;
            preFabManager.name = platformManagerPrefab.name;
        }

        if (GameObject.Find("NTP") == null)
        {
            var ntp = Instantiate(ntpPrefab) as NTP;
            ntp.name = "NTP_develop";
        }

        if (GameObject.Find("Normerix1Manager") == null)
        {
            var normerix1 = Instantiate(normerix1ManagerPrefab) as Normerix1Manager;
            normerix1.name = "Normerix1Manager";
        }
        else
        {
            Normerix1Manager normerix1 = GameObject.Find("Normerix1Manager").GetComponent<Normerix1Manager>();
        }

        GameState.Synchronise();

        // Tweens default to time-scale independent updates, so they keep running while Paused sets
        // timeScale to 0.
        Go.defaultUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
        Go.defaultEaseType = GoEaseType.ExpoOut;

        m_numRestarts = 0;

        MeiRiLingQuManager.getInstance().GetUnixTime();
    }

    /// <summary>
    /// Runs at first enable and again on each Reset toggle; this is what returns the state machine
    /// to Initialising.
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 1;
        AudioListener.volume = 1;
        m_startingAmbientSpawnTimer = Random.Range(startingAmbientSpawnDelayMin, startingAmbientSpawnDelayMax);
        m_currentDistance = 0;
        m_score = 0.0f;
        m_currentTime = 0;
        m_currentRank = 0;
        SetState(State.Initialising);
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Spawn managers and terrains are cached once here for DisableWorld and EnableWorld. Setting
    /// UICamera.fallThrough makes input that no UI element takes arrive here as OnPress. Levels,
    /// items and achievements load before Reset picks the first menu.
    /// </summary>
    void Start()
    {
        m_spawnManagers = FindObjectsOfType(typeof(SpawnManager)) as SpawnManager[];
        m_terrains = FindObjectsOfType(typeof(Terrain)) as Terrain[];

        m_menuManager = FindObjectOfType(typeof(MenuManager)) as MenuManager;
        UICamera.fallThrough = gameObject;

        SocialManager.Instance.OnAuthenticationFinished += OnAuthenticateFinished;
        AchievementManager.Instance.CountCompletedAchievements();

        LevelManager.Instance.Load();
        ItemManager.Instance.Load();
        AchievementManager.Instance.PopulateActiveAchievements();

        SendStartupEvents();
        Reset();
        coinMagnet = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_CoinMagnet");
        booster = transform.root.Find("NGUIRoot/UI Camera (2D)/Menu/InGameHud/BottomLeftAnchor/GUIConsumable_Booster");
    }

    /// <summary>
    /// Example: touch ID 0 uses bit 3 of m_fingers.
    /// </summary>
    void OnPress(bool inputDown)
    {
        //it is possible to overwrite the finger index using UICamera.currentTouchID.
        int index = UICamera.currentTouchID + 3; //0-2 reserved for mouse buttons
        HandleFinger(inputDown, index);
    }

    /// <summary>
    /// Lift input turns on when the first finger goes down and off when the last one is lifted, so
    /// extra fingers change nothing. Example: fingers 3 and 4 down give mask 24; lifting 3 leaves
    /// 16, which is not zero, so input stays on.
    /// </summary>
    void HandleFinger(bool inputDown, int positiveFingerIndex)
    {
        int fingerBit = 1 << positiveFingerIndex;
        int oldValue = m_fingers;
        if (inputDown)
            m_fingers |= fingerBit;
        else
            m_fingers &= ~fingerBit;

        //change only if we need to
        if ((Player.Instance) && m_fingers != oldValue)
        {
            if (oldValue == 0 && m_fingers != 0)
            {
                Player.Instance.LiftInput = 1;
                //for analytics
                if(OnPlayerInputPressed != null)
                    OnPlayerInputPressed(Player.Instance);
            }
            if (oldValue != 0 && m_fingers == 0)
                Player.Instance.LiftInput = 0;
        }
    }

    /// <summary>
    /// Sets lift input directly without the finger mask, so it needs Player.Instance to be
    /// non-null.
    /// </summary>
    void HandleButtonPress(bool inputDown)
    {
        if (inputDown)
        {
            Player.Instance.LiftInput = 1;
            //for analytics
            if(OnPlayerInputPressed != null)
                OnPlayerInputPressed(Player.Instance);
        }
        else
            Player.Instance.LiftInput = 0;
    }

    /// <summary>
    /// Polled every Playing frame, so holding space keeps bit 16 set and releasing it clears that
    /// bit.
    /// </summary>
    void UpdateKeyboard()
    {
        HandleFinger(Input.GetKey(KeyCode.Space), 3 + 13);
        if (Player.Instance)
        {

        }
    }

    /// <summary>
    /// timeControl.m_deltatime receives RealTime.deltaTime before anything else runs.
    /// </summary>
    void Update()
    {
        timeControl.m_deltatime = RealTime.deltaTime;        
        if (m_eventUpdate != null) {
            m_eventUpdate();
        }

        switch (m_state)
        {
            case State.Initialising:
                // Stays in Initialising until a Slope instance exists.
                if (!Slope.Instance)
                    break;

                if (AchievementManager.Instance.HasPendingDemoStateChange)
                    AchievementManager.Instance.RefreshAfterSynchronise();
                ItemManager.Instance.RefreshCurrentCosts();
                m_startPos = Slope.Instance.startPositionOffset;
                FollowCamera.Instance.Snap();
                EnableWorld();

                float bestDist = GameState.GetFloat("best_distance");
                if (bestDist > 0)
                {
                    SpawnManager.ForegroundInstance.QueueSpawn(bestDistanceSign, SpawnManager.SpawnFlags.None, Mathf.CeilToInt(bestDist));
                }

                // Auto-start goes straight to StartSkiing. The shop path clears its flag and snaps
                // the camera again; the plain path starts the title music.
                if (m_autoStartSkiing)
                    StartSkiing();
                else if (m_restartToShop)
                {
                    SetState(State.Idle);
                    m_restartToShop = false;
                    FollowCamera.Instance.Snap();
                }
                else  //first game startup might have entered this state but should not have the flags set
                {
                    SetState(State.Idle);
                    SoundManager.Instance.PlayMusic(titleMusic);
                }

                break;

            case State.Idle:
                UpdateStartingAmbientSpawns();
                break;

            case State.Spawning:
                // Moves to Playing on the first frame the delayed player exists, showing the
                // consumable HUD items if both were found.
                if (Player.Instance)
                {
                    if (coinMagnet != null && booster != null)
                    {
                        coinMagnet.gameObject.SetActive(true);
                        booster.gameObject.SetActive(true);
                    }
                    SetState(State.Playing);

                    // Previews the challenge list for three seconds when achievements have been
                    // completed, credits are not spawning, the preference is unset and active
                    // achievements exist.
                    if (AchievementManager.Instance.CompletedAchievementCount > 0 && 
                        !CreditsSpawner.Instance.EnableSpawning && PlayerPrefs.GetInt("hide_start_challenges") == 0 && 
                        AchievementManager.Instance.ActiveAchievements.Count > 0)
                    {
                        AchievementManager.Instance.PeekAchiementList(3f);
                    }
                }

                break;

            case State.Playing:
                UpdateDistanceScore();
                UpdateKeyboard();

                m_currentTime += Time.deltaTime;

                if (m_coinsThisFrame && OnCoinCollected != null)
                {
                    OnCoinCollected(m_sessionCoinCount);
                    m_coinsThisFrame = false;
                }
                // Relies on coinMagnet and booster having been found in Start.
                if (!coinMagnet.gameObject.activeSelf)
                {
                    coinMagnet.gameObject.SetActive(true);
                    booster.gameObject.SetActive(true);
                }
                break;

            case State.Paused:
                break;

            case State.Finished:
                // While SFX is enabled, it is switched off and on again every frame of this state.
                if (SoundManager.Instance.SFXEnabled)
                {
                    SoundManager.Instance.SFXEnabled = false;
                    SoundManager.Instance.SFXEnabled = true;
                }
                break;

            case State.Restarting:
                // Reset sends the state back to Initialising through OnEnable, so this branch runs
                // once per restart.
                Reset();
                break;
        }
    }

    /// <summary>
    /// Set in OnApplicationPause from the state at the time the app is suspended or resumed.
    /// </summary>
    bool isShowInterAd = true;
    bool isShowInterAd_next = true;
    void OnApplicationPause(bool pause)
    {
        // Being suspended mid-run pushes the pause menu; the block below then sets Paused, which
        // stops time.
        if (pause && m_state == State.Playing)
        {
            m_menuManager.Push(pauseMenu);
        }
        
        if (pause)
        {
            
            if (m_state == State.Playing)
            {
                isShowInterAd_next = true;
            }
            else 
            {
                isShowInterAd_next = false;
            }
        }

        if (m_state ==  State.Playing)
        {
            isShowInterAd = false;
            Paused = true;
        }
        else if(m_state ==  State.Paused && !pause)
        {
            isShowInterAd = true;
            if (isShowInterAd_next)
            {
                isShowInterAd_next = false;
            }
        }
    }

    /// <summary>
    /// Pushes the pause menu only during an unpaused run and reports whether it did.
    /// </summary>
    public bool TryPauseGame()
    {
        if(!Paused && CurrentState == SkiGameManager.State.Playing)
        {
            m_menuManager.Push(pauseMenu);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pops only when paused with the pause menu on top and reports whether it did.
    /// </summary>
    public bool TryResumeGame()
    {
        if(Paused && m_menuManager.CurrentMenu() == pauseMenu)
        {
            m_menuManager.PopMenu();
            return true;
        }
        return false;
    }
}
