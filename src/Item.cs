using UnityEngine;

/// <summary>
/// The base of every shop entry. An item kept in an ItemSet is a prefab: selecting it makes an
/// enabled copy (ItemSet.ItemInstance), whose OnEnable applies it and whose OnDisable undoes it.
/// </summary>
public class Item : MonoBehaviour
{
    public struct CostInfo
    {
        public int cost;
        public Currency currency;
    }

    [System.Serializable]
    public class UIRewardData
    {
        public GameObject prefab;       // shown by the mystery chest when this item is won
    }

    // Locale keys
    public string displayName;
    public string description;
    public string invalidDescription;

    public string iconTextureName;
    public Currency currency;
    public int cost;
    public string productId;
    public ProductPlatform[] platforms;     // empty: sold everywhere
    public Item requiredItem;
    public int requiredLevel;
    public bool lockedUntilUpdate;
    public Sound selectSound;
    public Achievement[] achievements;
    public UIRewardData uiRewardData;
    public string[] bundles;

    protected int m_currentCost;

    public string ProductId
    {
        get { return productId; }
    }

    /// <summary>
    /// The last part of the product id, e.g. "coin1" for "com.turner.atskisafari.coin1".
    /// </summary>
    public string ShortProductId
    {
        get { return productId.Substring(productId.LastIndexOf('.') + 1); }
    }

    public string IconTextureNameSmall
    {
        get { return iconTextureName + "_small"; }
    }

    public CostInfo CurrentCostInfo
    {
        get
        {
            CostInfo info;
            info.cost = m_currentCost;
            info.currency = currency;
            return info;
        }
    }

    public bool IsNew { get; set; }

    /// <summary>
    /// There are no remote asset bundles here: everything an item needs is on the device.
    /// </summary>
    public bool IsCached
    {
        get { return true; }
    }

    /// <summary>
    /// Kept in GameState under the item's name; an item that costs nothing is always unlocked.
    /// </summary>
    public virtual bool Unlocked
    {
        get { return cost == 0 || GameState.GetInt(name) != 0; }
        set
        {
            if (value)
                GameState.SetInt(name, 1);
            else
                GameState.DeleteKey(name);
        }
    }

    public virtual bool IsValid
    {
        get { return true; }
    }

    public virtual string LocalisedDescription
    {
        get { return LocaleManager.Instance.locale.GetLocalisedString(description); }
    }

    public bool IsPlatformCanUse()
    {
        return platforms.Length == 0 || System.Array.IndexOf(platforms, ProductPlatform.android) >= 0;
    }

    /// <summary>
    /// Gives the item to the player once it is paid for.
    /// </summary>
    public virtual void Activate()
    {
        Unlocked = true;
    }

    /// <summary>
    /// Called by ItemManager.Load and whenever the saved state changes.
    /// </summary>
    public virtual void Init()
    {
        RefreshCurrentCost();
    }

    public virtual void RefreshCurrentCost()
    {
        m_currentCost = cost;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    // Asset bundles: all local, so there is nothing to download or load.
    public virtual void DownloadAssets(System.Action<bool, string> callback)
    {
        callback(true, string.Empty);
    }

    public virtual void PreloadAssets(System.Action<bool, string> callback)
    {
        callback(true, string.Empty);
    }

    public virtual void LoadAssets()
    {
    }

    public virtual void UnloadAssets()
    {
    }
}
