// The run's world: the main camera, the snow of the game layer, the spawners and what they put on
// the slope, the avalanche, what SkiGameManager spawns itself (the sleeping character, ambient
// animals, the best-distance sign), the platform prefabs, the sounds and the music, and the first
// stretch of slope with one of each slope feature.
using UnityEngine;

public static partial class Scene
{
    // The first stretch of slope: one of each feature at these distances from the start (x = 0).
    // Random spawns begin after them.
    private const float UpdraftDistance = 60f;
    private const float WaterDistance = 120f;
    private const float SnowballDistance = 180f;
    private const float TreasurePoolDistance = 240f;
    private const float FirstRandomSpawnDistance = 300f;

    static partial void BuildWorld()
    {
        // Camera: the world's main camera, following the player (FollowCamera), with the combo
        // star burst on screen.
        GameObject cameraObject = Node("Main Camera", World);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>();
        FollowCamera followCamera = cameraObject.AddComponent<FollowCamera>();
        followCamera.titleOffset = new Vector3(2, 1, 0);
        FXComboStarBreakOut comboStarBurst = Add<FXComboStarBreakOut>("ComboStarBurst", cameraObject.transform);
        comboStarBurst._particleSystem = comboStarBurst.gameObject.AddComponent<ParticleSystem>();

        // The snow of the game layer (no other layer is used).
        Terrain terrain = Add<Terrain>("Terrain", World);

        // Sounds and music, known by name.
        Sound startSound = Prefab<Sound>("Sound_Start");
        Sound companionStartSound = Prefab<Sound>("VO_CompanionStart");
        Sound finnSnore = Prefab<Sound>("Sound_FinnSnore");
        Sound bmoSnore = Prefab<Sound>("Sound_BMOSnore");
        Sound poolContactSound = Prefab<Sound>("Sound_TreasurePoolContact");
        Sound poolBreakSound = Prefab<Sound>("Sound_TreasurePoolBreak");
        Game.startSound = startSound;
        Game.titleMusic = Prefab<MusicInterface>("Music_Title");
        Game.GameMusic = Prefab<MusicInterface>("Music_Game");
        Find<VOEventSounds>("VOEventSounds").startSoundsCompanion = new[] { companionStartSound };

        // What the spawners put on the slope.
        SpawnParams updraft = UpdraftFeature("Updraft", Prefabs, 1f, 10f).gameObject.AddComponent<SpawnParams>();
        updraft.matchSlopeRotation = false;
        SpawnParams water = WaterFeature("Water", Prefabs, 3f).gameObject.AddComponent<SpawnParams>();
        water.terrainHeightOffset = 0.5f;
        SpawnParams snowball = SnowballFeature("Snowball", Prefabs, 3f).gameObject.AddComponent<SpawnParams>();
        snowball.terrainHeightOffset = 0.5f;
        // The pool's lid lies on the snow, a little into the skier's circle.
        TreasurePool treasurePool = TreasurePoolFeature("TreasurePool", Prefabs, new Vector3(-2, 0.2f, 0), new Vector3(2, 0.2f, 0), poolContactSound, poolBreakSound);
        SpawnParams pool = treasurePool.gameObject.AddComponent<SpawnParams>();

        SpawnManager spawnManager = Add<SpawnManager>("SpawnManager", World);
        spawnManager.foreground = true;
        spawnManager.terrainLayer = TerrainLayer.Game;
        spawnManager.firstRandomSpawnDistance = FirstRandomSpawnDistance;
        spawnManager.minRandomSpacing = 40f;
        spawnManager.maxRandomSpacing = 80f;
        // The treasure pool, a bonus, comes up half as often as each of the others.
        spawnManager.randomSpawns = new[] { updraft, water, snowball, updraft, water, snowball, pool };

        SpawnParams distanceMarker = Prefab<SpawnParams>("DistanceMarker");
        distanceMarker.matchSlopeRotation = false;
        Add<DistanceSpawner>("DistanceSpawner", World).marker = distanceMarker;

        SpawnParams credits = Prefab<SpawnParams>("CreditsSign");
        credits.matchSlopeRotation = false;
        Add<CreditsSpawner>("CreditsSpawner", World).credits = new[] { credits };

        SpawnParams bestDistanceSign = Prefab<SpawnParams>("BestDistanceSign");
        bestDistanceSign.matchSlopeRotation = false;
        Game.bestDistanceSign = bestDistanceSign;

        // An animal sliding past the title screen.
        SpawnParams penguin = Prefab<SpawnParams>("Penguin");
        penguin.rightClearance = 1f;
        penguin.terrainHeightOffset = 0.5f;
        penguin.gameObject.AddComponent<Skier>().maxSpeed = 10f;
        Game.startingAmbientSpawns = new[] { penguin };

        Game.sleepingEffect = SleepingCharacter(finnSnore, bmoSnore);

        // The avalanche of the game layer, drawn over the skiers it buries.
        Avalanche avalanche = Prefab<Avalanche>("Avalanche");
        avalanche.terrainLayer = TerrainLayer.Game;
        avalanche.gameObject.AddComponent<MeshRenderer>();
        Set(avalanche.gameObject.AddComponent<SetRenderQueue>(), "m_renderQueue", 3100);
        Game.avalanchePrefab = avalanche;

        // The second chance's jetpack is the catalogue's (one per character); this field is the
        // default one.
        Game.secondChancePlayerPrefab = FindPrefab<PlayerSkierMounted>("Jetpack_Finn");

        Game.platformManagerPrefab = Prefab<PlatformManager>("PlatformManager");
        Game.ntpPrefab = Prefab<NTP>("NTP");
        Game.normerix1ManagerPrefab = Prefab<Normerix1Manager>("Normerix1Manager");

        // The first stretch, under the game manager so that its reset (off and on) sets the
        // features up again for each run, as it does the sleeping character. The snow's bumps get
        // a new phase every run, so it may lie up to band above or below its mean line: the
        // features reach over that band.
        float band = terrain.bumpHeight + terrain.rippleHeight;
        Transform course = Node("Course", Game.transform).transform;
        UpdraftFeature("Updraft", course, band + 0.5f, 12f).transform.position = OnSnowLine(terrain, UpdraftDistance, 0);
        WaterFeature("Water", course, 2 * band + 2f).transform.position = OnSnowLine(terrain, WaterDistance, 0.5f);
        SnowballFeature("Snowball", course, 2 * band + 2f).transform.position = OnSnowLine(terrain, SnowballDistance, 0.5f);
        // The lid stands across the band, so the skier meets it whatever the bumps.
        TreasurePoolFeature("TreasurePool", course, new Vector3(0, -band, 0), new Vector3(0, band + 1f, 0), poolContactSound, poolBreakSound)
            .transform.position = OnSnowLine(terrain, TreasurePoolDistance, 0);

        // The frame-rate readout.
        Add<GUIText>("DebugText", World).gameObject.AddComponent<GUIDebugText>();
    }

    static partial void WireWorld()
    {
        Find<StuntManager>("StuntManager").comboStarBurst = Find<FXComboStarBreakOut>("ComboStarBurst");
    }

    /// <summary>The mean line of the snow at x (the terrain without its bumps), raised by
    /// height.</summary>
    private static Vector3 OnSnowLine(Terrain terrain, float x, float height)
    {
        Vector3 origin = terrain.transform.position;
        return new Vector3(x, origin.y - terrain.slope * (x - origin.x) + height, origin.z);
    }

    /// <summary>An updraft column rising height above its base, reaching depth into the
    /// snow.</summary>
    private static Updraft UpdraftFeature(string name, Transform parent, float depth, float height)
    {
        Updraft updraft = Add<Updraft>(name, parent);
        BoxCollider column = updraft.gameObject.AddComponent<BoxCollider>();
        column.isTrigger = true;
        column.size = new Vector3(6, depth + height, 1);
        column.center = new Vector3(0, (height - depth) * 0.5f, 0);
        return updraft;
    }

    private static Water WaterFeature(string name, Transform parent, float height)
    {
        Water water = Add<Water>(name, parent);
        water.width = 4f;
        water.height = height;
        return water;
    }

    private static SnowballTrigger SnowballFeature(string name, Transform parent, float height)
    {
        SnowballTrigger snowball = Add<SnowballTrigger>(name, parent);
        snowball.width = 1.5f;
        snowball.height = height;
        return snowball;
    }

    private static TreasurePool TreasurePoolFeature(string name, Transform parent, Vector3 lidStart, Vector3 lidEnd, Sound contactSound, Sound breakSound)
    {
        TreasurePool pool = Add<TreasurePool>(name, parent);
        LineCollider lid = pool.gameObject.AddComponent<LineCollider>();
        lid.start = lidStart;
        lid.end = lidEnd;
        pool.lineCollider = lid;
        pool.contactSound = contactSound;
        pool.breakSound = breakSound;
        return pool;
    }

    /// <summary>The character asleep at the start (Finn or BMO, as chosen), snoring, who wakes
    /// as a skier passes.</summary>
    private static GameObject SleepingCharacter(Sound finnSnore, Sound bmoSnore)
    {
        SleepingTrigger sleeper = Prefab<SleepingTrigger>("SleepingCharacter");
        GameObject go = sleeper.gameObject;
        sleeper.particles = go.AddComponent<ParticleEmitter>();
        go.AddComponent<SoundEffect>().sound = finnSnore;
        sleeper.finnSprite = SleepingSprite("Finn", go.transform);
        sleeper.BMOSprite = SleepingSprite("BMO", go.transform);
        sleeper.BMOSprite.gameObject.SetActive(false);
        sleeper.sprite = sleeper.finnSprite;
        sleeper.finnSleepSounds = new[] { finnSnore };
        sleeper.bmoSleepSounds = new[] { bmoSnore };
        return go;
    }

    private static AnimatedSprite SleepingSprite(string name, Transform parent)
    {
        AnimatedSprite sprite = Add<AnimatedSprite>(name, parent);
        Set(sprite, "m_animations", new[] { "sleeping" });
        return sprite;
    }
}
