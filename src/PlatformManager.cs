using UnityEngine;

/// <summary>
/// Sets up the services of the platform the game is built for (this is the Android build): the
/// carrier-billing store and the social manager. It lives as long as the game.
/// </summary>
public class PlatformManager : MonoBehaviour
{
    public static PlatformManager Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        gameObject.AddComponent<StoreManager_Normerix>();
        gameObject.AddComponent<SocialManager_None>();
    }
}
