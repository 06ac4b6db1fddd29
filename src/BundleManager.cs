using UnityEngine;

/// <summary>
/// Asset bundles of skins and skiers. There are no remote bundles here: every bundle is already
/// on the device, so downloads and preloads succeed at once and loading has nothing to do.
/// </summary>
public class BundleManager
{
    private static BundleManager s_instance = new BundleManager();

    public static BundleManager Instance
    {
        get { return s_instance; }
    }

    public void Download(string[] bundles, System.Action<bool, string> callback)
    {
        callback(true, string.Empty);
    }

    public void Preload(string[] bundles, System.Action<bool, string> callback)
    {
        callback(true, string.Empty);
    }

    public void Load(string[] bundles)
    {
    }

    public void Unload(string[] bundles)
    {
    }
}
