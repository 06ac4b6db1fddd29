/*
 * Builds one shop entry's visuals from an assigned Item: upgrade notches, icon, localized name,
 * price tag, discount, lock mark and character token counter. Setting Item drives nearly all of
 * this. UpdateTokens also runs on enable and through refreshText, and Update keeps the select
 * sprite in step with the ItemSet's current item each frame. The stored ShopMenu is protected so
 * subclasses can reach it, and OnClick is empty for subclasses to override.
 */
using UnityEngine;
using System;

public class ShopItem : ShopItemSeparator
{
    /// <summary>
    /// The setter expects a non-null value, since its fields are read directly, and it ends by
    /// refreshing the token display.
    /// </summary>
    public virtual Item Item
    {
        get
        {
            return m_item;
        }
        set
        {
            m_item = value;

            if (m_item is Item_Upgrade)
            {
                m_upgradeBar.SetActive(true);
                Item_Upgrade upgrade = m_item as Item_Upgrade;

                // Notch i is filled when i is below the level; at level 3 with five notches,
                // notches 0 to 2 get blue, green and yellow and notches 3 and 4 stay empty.
                for (int i = 0; i < m_upgradeNotches.Length; i++)
                {
                    m_upgradeNotches[i].spriteName = (i < upgrade.GetLevel() ? LevelToSpriteName(i) : "UpgradeNotchEmpty");
                }
            }
            else
            {
                m_upgradeBar.SetActive(false);
            }

            Texture tex = null;
            // The small icon is loaded only when the item has a base icon name; otherwise, or if
            // loading fails, the missing-item texture is tried.
            if (!string.IsNullOrEmpty(m_item.iconTextureName))
            {
                tex = AssetManager.LoadAsset<Texture>(m_item.IconTextureNameSmall);
            }

            if (tex == null)
            {
                tex = AssetManager.LoadAsset<Texture>("gui_item_missing_small");
            }

            // If both loads fail, the texture already on the widget is kept; otherwise the old one
            // is unloaded before the new one is assigned.
            if (tex != null)
            {
                m_smallImage.enabled = false;
                AssetManager.UnloadAsset(m_smallImage.mainTexture);
                m_smallImage.mainTexture = tex;
                m_smallImage.enabled = true;
            }

            SetName(LocaleManager.Instance.locale.Localise(value.displayName));

            Item_Product productItem = m_item as Item_Product;
            Slope slopeItem = m_item as Slope;

            // ロックマークを無効にし、必要なプロダクトがあってアンロックしてないときのみ後で有効化する
            if (m_LockSprite)
            {
                // The lock mark starts hidden and is switched on only by the branches below that
                // find a locked requirement.
                m_LockSprite.enabled = false;
            }

            // True only when a required item exists and is still locked.
            bool needsProduct = (m_item.requiredItem != null) && (! m_item.requiredItem.Unlocked);

            // 割引ラベルをデフォルトはオフにしておく
            if (m_discount)
            {
                // The discount label starts hidden; only the two real-money branches without a
                // locked requirement can show it.
                m_discount.gameObject.SetActive(false);
            }

            // Only the first matching branch runs, and an invalid item hides the price tag
            // entirely.
            if (!m_item.IsValid)
            {
                m_tag.SetActive(false);
            }
            else if (m_item.currency == Currency.RealMoney && !(m_item as Item_Product) && !needsProduct)
            {
                // Real-money items that are not products and have no locked requirement show the
                // store's formatted price, and the tag is hidden when that text is empty.
                string text = StoreManager.Instance.GetItemFormattedCost(m_item);
                m_tag.SetActive(!string.IsNullOrEmpty(text));

                m_price.text = text;

                if (m_discount)
                {
                    string discount_text = StoreManager.Instance.GetItemFormattedDiscount(m_item);
                    m_discount.gameObject.SetActive(!string.IsNullOrEmpty(discount_text));
                    m_discount.text = discount_text;
                }
                // Store prices carry their own currency text, so the currency sprite is hidden.
                m_currency.enabled = false;

                // base shop unlocked state, hide everything except the smallImage
                //   mini shop setup skip this, they don't come here, onl base shop item
                if (m_item.Unlocked)
                {
                    // Once such an item is unlocked, its price tag and discount are hidden.
                    m_tag.SetActive(false);
                    if (m_discount)
                    {
                        m_discount.gameObject.SetActive(false);
                    }
                }

            }
            else if (m_item.currency == Currency.RealMoney && (m_item as Item_Product) && !needsProduct)
            {
                // Real-money products with no locked requirement use the same store price and
                // discount display.
                string text = StoreManager.Instance.GetItemFormattedCost(m_item);
                m_tag.SetActive(!string.IsNullOrEmpty(text));

                m_price.text = text;

                if (m_discount)
                {
                    string discount_text = StoreManager.Instance.GetItemFormattedDiscount(m_item);
                    m_discount.gameObject.SetActive(!string.IsNullOrEmpty(discount_text));
                    m_discount.text = discount_text;
                }

                m_currency.enabled = false;

                // base shop unlocked state, hide everything except the smallImage
                //   mini shop setup skip this, they don't come here, onl base shop item
                if ((m_item as Item_NonConsumableProduct) && m_item.Unlocked)
                {
                    // Only non-consumable products hide their tag when unlocked, so other products
                    // keep showing a price.
                    m_tag.SetActive(false);
                    if (m_discount)
                    {
                        m_discount.gameObject.SetActive(false);
                    }
                }

            }
            else if (m_item.currency == Currency.RealMoney && needsProduct)
            {
                // A real-money item with a locked requirement shows the lock and its price, with
                // no discount.
                if (m_LockSprite)
                    m_LockSprite.enabled = true;

                string text = StoreManager.Instance.GetItemFormattedCost(m_item);
                m_tag.SetActive(!string.IsNullOrEmpty(text));

                m_price.text = text;
                m_currency.enabled = false;


                if (m_discount)
                {
                    m_discount.gameObject.SetActive(false);
                }
                
                // base shop unlocked state, hide everything except the smallImage
                //   mini shop setup skip this, they don't come here, onl base shop item
                if (m_item.Unlocked)
                {
                    m_tag.SetActive(false);
                }
            }
            else if (m_item.Unlocked)
            {
                // Items not priced in real money hide the tag once unlocked, or when their current
                // cost is zero.
                m_tag.SetActive(false);
            }
            else if (m_item.CurrentCostInfo.cost == 0)
            {
                m_tag.SetActive(false);
            }
            else
            {
                // Remaining items show their current cost with digit grouping, such as 12500 as
                // "12,500" under an English culture, plus a currency sprite.
                m_tag.SetActive(true);

                Item.CostInfo costInfo = m_item.CurrentCostInfo;

                m_price.text = costInfo.cost.ToString("N0");
				// The lock mark is set again here from the same requirement test as needsProduct.
				if(m_LockSprite && m_item.requiredItem != null && !m_item.requiredItem.Unlocked) {
					m_LockSprite.enabled = true;
				} else if(m_LockSprite) {
					m_LockSprite.enabled = false;
				}
                m_currency.spriteName = CurrencyToSpriteName(costInfo.currency);
                m_currency.enabled = true;
            }

            UpdateTokens();
        }
    }

    void OnEnable()
    {
        UpdateTokens();
    }

    /// <summary>
    /// Shows an owned/cost counter only for locked items priced in a character token; it does
    /// nothing while no item is set, so the call from OnEnable before Item is assigned is harmless.
    /// </summary>
    public void UpdateTokens()
    {
        if (m_item != null)
        {

            Currency curType = m_item.CurrentCostInfo.currency;
            if (!m_item.Unlocked && (curType == Currency.CharacterToken0 || curType == Currency.CharacterToken1 || curType == Currency.CharacterToken2 || curType == Currency.CharacterToken3))
            {
                // The display is toggled only when its state actually changes.
                if (!m_tokenDisplay.activeSelf)
                {
                    m_tokenDisplay.SetActive(true);
                }

                m_tokenSprite.spriteName = CurrencyToSpriteName(curType);

                // Under Arabic the order is reversed: owning 3 of 10 tokens shows "10/3" instead
                // of "3/10".
                if (LocaleManager.Instance.locale.LanguageCode == "ar")
                {
                    m_tokenCounter.text = m_item.CurrentCostInfo.cost.ToString("N0") + "/" + GameState.GetCurrencyCount(curType).ToString("N0");
                }
                else
                {
                    m_tokenCounter.text = GameState.GetCurrencyCount(curType).ToString("N0") + "/" + m_item.CurrentCostInfo.cost.ToString("N0");
                }
            }
            else
            {
                if (m_tokenDisplay.activeSelf)
                {
                    m_tokenDisplay.SetActive(false);
                }
            }
        }
    }

    public void refreshText()
    {
        UpdateTokens();
    }

    public ItemSet ItemSet
    {
        get
        {
            return m_itemSet;
        }
        set
        {
            m_itemSet = value;
        }
    }

    public int SetIndex
    {
        get
        {
            return m_setIndex;
        }
        set
        {
            m_setIndex = value;
        }
    }

    public ShopMenu ShopMenu
    {
        set
        {
            m_shopMenu = value;
        }
    }

    /// <summary>
    /// Coin and any currency without its own case map to the coin sprite, and RealMoney maps to
    /// "Lock".
    /// </summary>
    public static string CurrencyToSpriteName(Currency currency)
    {
        switch (currency)
        {
            case Currency.Coin:
            default:
                return "CoinTagSmall";

            // small cost uses "_small"
            case Currency.CharacterToken0:
                return "gui_character_token_0_small";

            case Currency.CharacterToken1:
                return "gui_character_token_1_small";

            case Currency.CharacterToken2:
                return "gui_character_token_2_small";

            case Currency.CharacterToken3:
                return "gui_character_token_3_small";

            case Currency.Gem:
                return "GemSmall";

            case Currency.RealMoney:
                return "Lock";
        }
    }

    /// <summary>
    /// Alternates between two wood sprites and mirrors the panel horizontally about half the time,
    /// at random.
    /// </summary>
    public void SetPlankVariation(bool even)
    {
        if (even)
        {
            m_woodPanel.spriteName = "WoodPanel";
        }
        else
        {
            m_woodPanel.spriteName = "WoodPanel2";
        }

        float unitScale = (UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 1f : -1f;

        Vector3 xFlip = new Vector3(unitScale, 1, 1);

        m_woodPanel.transform.localScale = xFlip;
    }

    /// <summary>
    /// True replays the grow tween from its start and false replays the shrink tween; a tween that
    /// is not assigned is skipped.
    /// </summary>
    public void PopScale(bool tf)
    {
        if (tf)
        {
            if (m_growTween)
            {
                m_growTween.Reset();
                m_growTween.PlayForward();
            }
        }
        else
        {
            if (m_shrinkTween)
            {
                m_shrinkTween.Reset();
                m_shrinkTween.PlayForward();
            }
        }
    }

    // child class can have diff action
    protected virtual void OnClick()
    {
    }

    /// <summary>
    /// Colors cycle every five notches, so index 7 gives 7 % 5 = 2, yellow; a negative index leaves
    /// a negative remainder and falls to the empty sprite.
    /// </summary>
    private static string LevelToSpriteName(int level)
    {
        switch ((level % 5))
        {
            case 0:
                return "UpgradeNotchBlue";
            case 1:
                return "UpgradeNotchGreen";
            case 2:
                return "UpgradeNotchYellow";
            case 3:
                return "UpgradeNotchRed";
            case 4:
                return "UpgradeNotchPurple";

            default:
                return "UpgradeNotchEmpty";
        }
    }

    
    [SerializeField]
    private UILabel m_price;

    [SerializeField]
    private UISprite m_currency;

    [SerializeField]
    private UITexture m_smallImage;

    [SerializeField]
    private GameObject m_tag;

    [SerializeField]
    private GameObject m_upgradeBar;

    /// <summary>
    /// The number of notches sets how many upgrade levels can be shown.
    /// </summary>
    [SerializeField]
    private UISprite[] m_upgradeNotches;

    [SerializeField]
    private UISprite m_woodPanel;

    [SerializeField]
    private GameObject m_tokenDisplay;

    [SerializeField]
    private UISprite m_tokenSprite;

    [SerializeField]
    private UILabel m_tokenCounter;

    [SerializeField]
    private TweenScale m_growTween;

    [SerializeField]
    private TweenScale m_shrinkTween;

    [SerializeField]
    private UISprite m_selectSprite;

    /// <summary>
    /// The lock mark and the discount label are optional and are checked before each use.
    /// </summary>
    [SerializeField]
    private UISprite m_LockSprite;

    [SerializeField]
    private UILabel m_discount;

    private Item m_item;
    private ItemSet m_itemSet;
    private int m_setIndex;
    /// <summary>
    /// Protected so subclasses can read the menu through their own typed accessors.
    /// </summary>
    protected ShopMenu m_shopMenu;

    /// <summary>
    /// An entry counts as selected when it has an item and a set and the set's CurrentItem is that
    /// item; the sprite is written only when its state changes.
    /// </summary>
    public void UpdateSelect()
    {
        bool isSelected = (m_item != null) && (m_itemSet != null) && (m_item == m_itemSet.CurrentItem);
        if (m_selectSprite != null && isSelected != m_selectSprite.enabled)
        {
            m_selectSprite.enabled = isSelected;
        }
    }

    /// <summary>
    /// Polls the selection every frame, so a change to the set's current item shows up without any
    /// call from outside.
    /// </summary>
    private void Update()
    {
        UpdateSelect();
    }
}
