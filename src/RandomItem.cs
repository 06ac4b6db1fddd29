/*
 * On each enable, picks one real-money offer at random from the giftbag, coinpack and gempack sets
 * and fills the title, price, icon and button label. A click buys it through the purchase dialog
 * manager, and a successful non-consumable purchase disables the buy button.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomItem : MonoBehaviour 
{
	public UITexture		itemTexture;
	public UILabel			itemTitle;
	public UILabel			itemPrice;
	public UIButton			buyButton;
	public UILabel			buttonName;
	
	/// <summary>
	/// Null when no set has an eligible item; the labels then keep their previous text.
	/// </summary>
	private Item 			pushItem;

	void Start()
	{

	}
	void OnEnable()
	{
		RandomPushItem();
		if(pushItem)
		{
			Locale locale = LocaleManager.Instance.locale;
			itemTitle.text = locale.Localise(pushItem.displayName);
			// Every candidate is real-money, so this holds whenever an item was picked.
			if(pushItem.currency == Currency.RealMoney)
			{
				itemPrice.text = StoreManager.Instance.GetItemFormattedCost(pushItem);
			}
			itemTexture.mainTexture = AssetManager.LoadAsset<Texture>(pushItem.iconTextureName);
			string channel = Normerix1Manager.Instance.GetChannelName();
			buttonName.text = locale.Localise("PUSH_GET_IT_NOW2");
			// Re-enables the buy button that an earlier non-consumable purchase may have disabled.
			BlockInput(false);
		}
	}
	private void RandomPushItem() 
	{
        pushItem = null;
        // Keys count up from 0 as items are added, so any index below Count maps to an item: 3
        // gift bags and 2 coin packs give keys 0 to 4.
        Dictionary<int, Item> itemsDic = new Dictionary<int, Item>();
        int seq = 0;
        if (!ItemManager.Instance)
        {
            return;
        }
        if (ItemManager.Instance.GetItemSet("giftbag") != null)
        {
            foreach (Item item in ItemManager.Instance.GetItemSet("giftbag").items)
            {
                // A gift bag qualifies only if it is real-money, still locked and usable on this
                // platform.
                if (item.currency == Currency.RealMoney && !item.Unlocked && item.IsPlatformCanUse())
                {
                    itemsDic.Add(seq++, item);
                }
            }
        }
        if (ItemManager.Instance.GetItemSet("coinpack") != null)
        {
            foreach (Item item in ItemManager.Instance.GetItemSet("coinpack").items)
            {
                if (item.currency == Currency.RealMoney)
                {
                    // An unlocked coin doubler is skipped, while other coin packs are offered even
                    // when unlocked.
                    if (item is Item_CoinDoubler)
                    {
                        if (item.Unlocked)
                        {
                            continue;
                        }
                    }
                    if (item.IsPlatformCanUse())
                    {
                        itemsDic.Add(seq++, item);
                    }
                }
            }
        }
        if (ItemManager.Instance.GetItemSet("gempack") != null)
        {
            foreach (Item item in ItemManager.Instance.GetItemSet("gempack").items)
            {
                if (item.currency == Currency.RealMoney && item.IsPlatformCanUse())
                {
                    itemsDic.Add(seq++, item);
                }
            }
        }
        if (itemsDic.Count == 0)
        {
            pushItem = null;
        }
        else
        {
            // The integer Random.Range excludes the upper bound, so the index runs from 0 to
            // Count-1.
            int index = Random.Range(0, itemsDic.Count);
            itemsDic.TryGetValue(index, out pushItem);
        }
	}

    public void OnClick()
    {
        if (pushItem)
        {
            if (pushItem is Item_NonConsumableProduct)
            {
                bool isUnlock = pushItem.Unlocked;
                if (isUnlock)
                {
                    return;
                }
            }
            // OnResult is the completion callback, and BuyItem runs only when the manager returns
            // true.
            if (PurchaseDialogManager.Instance.ShowPurchaseDialog(pushItem, OnResult))
            {
                ItemManager.Instance.BuyItem(pushItem);
            }
        }
    }

    public void OnResult(bool isSuccess)
    {
        Debug.Log("xxxxx OnResult," + isSuccess);
        if (isSuccess)
        {
            if (pushItem)
            {
                if (pushItem is Item_NonConsumableProduct)
                {
                    BlockInput(true);
                }
            }
        }
    }

    private void BlockInput(bool isBlock)
    {

        if (buyButton)
        {
            buyButton.enabled = !isBlock;
        }
    }
}
