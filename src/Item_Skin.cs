/*
 * Costume item that applies a skin texture to a named material while enabled and clears it again
 * on disable. It loads its asset bundles before applying the texture and unloads them after
 * clearing it, and download, preload, load and unload all pass the item's bundles to
 * BundleManager. Activating the item named Costume_Finn_prince also unlocks each locked adventure
 * gift in the "giftbag" set, but only if some coin doubler in the "coinpack" set is already
 * unlocked.
 */
using UnityEngine;

public class Item_Skin : Item_Key
{
    public string materialName;
    public string textureName;

    public GameObject companionAnimal;
    public float companionSpawnDelay = 0f;
    public Vector3 companionSpawnOffset = Vector3.zero;

    // Override
    public override void Activate()
    {
        base.Activate();

        if (name == "Costume_Finn_prince")
        {
            ItemSet _giftitemSet = ItemManager.Instance.GetItemSet("giftbag");

            // Unlock card pay gift bag if we bought coin doubler
            ItemSet _coinPackItemSet = ItemManager.Instance.GetItemSet("coinpack");
            // This is set when any coin doubler in the set is unlocked; the scan does not stop at
            // the first match.
            bool _coinPackBought = false;

            foreach (Item _item in _coinPackItemSet.items)
            {
                // Skip if invalid
                if (!(_item is Item_CoinDoubler))
                    continue;

                // Check if coin doubler is unlocked
                if (_item.Unlocked)
                {
                    _coinPackBought = true;
                }
            }

            if (_coinPackBought)
            {
                foreach (Item _item in _giftitemSet.items)
                {
                    // Skip if invalid
                    if (!(_item is Item_GiftAdventure))
                        continue;

                    if (!_item.Unlocked)
                    {
                        _item.Unlocked = true;
                    }
                }
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        LoadAssets();

        if (ThemeManager.Instance)
        {
            // The texture is applied only when a theme manager exists, but the bundles are loaded
            // either way.
            ThemeManager.Instance.SetSkinTexture(materialName, textureName);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (ThemeManager.Instance)
        {
            // The texture is cleared before UnloadAssets runs, the reverse of the order used in
            // OnEnable.
            ThemeManager.Instance.SetSkinTexture(materialName, string.Empty);
        }

        UnloadAssets();
    }

    // Override implementation

    public override void DownloadAssets(System.Action<bool, string> callback)
    {
        BundleManager.Instance.Download(bundles, callback);
    }

    public override void PreloadAssets(System.Action<bool, string> callback)
    {
        BundleManager.Instance.Preload(bundles, callback); 
    }

    public override void LoadAssets()
    {
        BundleManager.Instance.Load(bundles);
    }

    public override void UnloadAssets()
    {
        BundleManager.Instance.Unload(bundles);
    }
}
