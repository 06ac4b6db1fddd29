using UnityEngine;

/// <summary>
/// Loads art by name from Resources; null when there is none.
/// </summary>
public static class AssetManager
{
    public static T LoadAsset<T>(string assetName) where T : Object
    {
        return Resources.Load<T>(assetName);
    }

    public static void UnloadAsset<T>(T asset) where T : Object
    {
        Resources.UnloadAsset(asset);
    }

    /// <summary>
    /// Unloads the texture a widget's material shows.
    /// </summary>
    public static void UnloadTexture(Material material)
    {
        if (material)
            Resources.UnloadAsset(material.mainTexture);
    }
}
