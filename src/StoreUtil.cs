using UnityEngine;

/// <summary>
/// Which app store this build is sold through, for store-specific links.
/// </summary>
public static class StoreUtil
{
    public enum Store
    {
        DEFAULT,
        AppStore,
        Normerix
    }

    public static Store Get()
    {
        // iOS builds go through the App Store; the Android build through the Normerix carrier store.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Store.AppStore;
        if (Application.platform == RuntimePlatform.Android)
            return Store.Normerix;
        return Store.DEFAULT;
    }
}
