using UnityEngine;

public class StartingSkier : Item
{
    public static StartingSkier Instance;

    // Skiers
    public Player[] skiers;                         // Not totally happy, but unity can't serialize arrays of arrays.
    public Player[] BMOSkiers;
    public Player[] fionnaSkiers;
    public Vector3 animalOffset = new Vector3(-0, -0, 0);
    public float spawnDelay = 2.8f;                 // Delay between crash and respawn
    public float animalSpawnDelay = 0.0f;           // Animal spawn after character spawn delay
    public bool keepAnimalSpawn = false;            // Keep animal even in ghost mode
    [SerializeField]
    GameObject animal;                              // Animal which accompanies the skier

    Player player;
    Character playerCharacter;                      // player character
    int randomIndex = -1;
	
    public void Refresh()
    {
        //Clear reference
        player = null;
        // Clearing player while keeping randomIndex reloads the same skier index; SetCharacter
        // clears it, so a newly set character picks again from its own skiers.
        LoadSkier();
    }

    public void LoadSkier()
    {
        if (skiers == null)
            return;

        //Do not randomize if player is already perpared.
        if (player && randomIndex != -1)
            return;

        // Characters other than these three leave player unchanged, and LoadPlayerBundles then
        // reads player.bundles.
        switch (playerCharacter)
        {
            case Character.Finn:
                {
                    // Random.Range on ints excludes the upper bound, so any skier may be picked.
                    if(randomIndex == -1)  randomIndex = Mathf.Max(0, Random.Range(0,skiers.Length));
                    player = skiers[randomIndex];
                    break;
                }
            case Character.BMO:
                {
                    if(randomIndex == -1)  randomIndex = Mathf.Max(0, Random.Range(0,BMOSkiers.Length));
                    player = BMOSkiers[randomIndex];
                    break;
                }
            case Character.Fionna:
                {
                    if(randomIndex == -1)  randomIndex = Mathf.Max(0, Random.Range(0,fionnaSkiers.Length));
                    player = fionnaSkiers[randomIndex];
                    break;
                }
			
        }

        LoadPlayerBundles();
    }


    public Player GetSkier()
    {
        if (player == null)     // Uninitialized character?
        {
            LoadSkier();
        }
        return player;
    }

    // Get animal model
    public GameObject GetAnimal()
    {
        // A mounted skier's own mountee prefab takes priority over the serialized animal.
        PlayerSkierMounted skier = (GetSkier() as PlayerSkierMounted);
        if (skier && skier.mounteePrefab)
            return skier.mounteePrefab;
        if (animal)
            return animal;
        return null;
    }

    protected override void OnEnable()
    {
        // Only one instance is kept: an older one has its whole GameObject destroyed when a new
        // one is enabled.
        if (Instance != null)
            Destroy( Instance.gameObject );

        Instance = this;

        // The character must be read before GetSkier, since LoadSkier switches on it.
        if (Item_Character.Instance)
            playerCharacter = Item_Character.Instance.character;

        player = GetSkier();
    }

    private void LoadPlayerBundles()
    {
        BundleManager.Instance.Preload(player.bundles,
                                       delegate(bool success, string error) {
            // An error string that is not empty stops loading even if success is true.
            if (error != string.Empty)
            {
                Debug.Log(error);
                return;
            }
            if (success)
                BundleManager.Instance.Load(player.bundles);
        });
    }

    private void UnloadPlayerBundles()
    {
        BundleManager.Instance.Unload(player.bundles);
    }
    
    public void SetCharacter(Character character)
    {
        playerCharacter = character;
        randomIndex = -1;
    }

    protected override void OnDisable()
    {
        if (Instance == this)
            Instance = null;
    }

    /*
	 * Forwards asset management functions to bundle manager
	 */
    public override void DownloadAssets (System.Action<bool, string> callback)
    {
        // These overrides act on this item's own bundles, not the chosen skier's player.bundles.
        BundleManager.Instance.Download(bundles, callback);
    }

    public override void PreloadAssets (System.Action<bool, string> callback)
    {
        BundleManager.Instance.Preload(bundles, callback);
    }

    public override void LoadAssets ()
    {
        BundleManager.Instance.Load(bundles);
    }

    public override void UnloadAssets ()
    {
        BundleManager.Instance.Unload(bundles);
    }
}
