/*
 * Sells mystery boxes from the chest panel: one box paid at once in in-game currency, or a ten-box
 * pack through a localized confirmation dialogue and the purchase dialog manager. OnClickTen
 * stores the pack item, and OK in that dialogue later hands it to OnResult.
 */
using UnityEngine;

public class MysteryChestBuyButton : MonoBehaviour
{
    public MysteryChestPanel mysteryChestPanel;
    public UILabel tenBuyLabel;
    public Sound buySound;

    /// <summary>
    /// Set by OnClickTen and read by OnResult, so a confirm acts on the item found at that click.
    /// </summary>
    private Item_TenMysteryBox mysteryChestItem;

    void Start()
    {
        InitPriceLabel();
    }

    void onBuyOneSuccess()
    {
        if (buySound)
        {
            SoundManager.Instance.PlaySound(buySound);
        }
        GameState.IncrementMysteryBoxCount(1, false);
        if (mysteryChestPanel != null)
        {
            mysteryChestPanel.RefreshContainers();
        }
        GameState.Save();
    }

    void OnClickOne()
    {
        foreach (ItemSet itemSet in ItemManager.Instance.itemSets)
        {
            foreach (Item item in itemSet.items)
            {
                if (item is Item_ConsumableMysteryChest)
                {
                    // Affordable means the cost is at most the balance in the item's own currency:
                    // cost 100 with balance 100 buys the box and leaves 0.
                    bool isEnough = (item.CurrentCostInfo.cost <= GameState.GetCurrencyCount(item.CurrentCostInfo.currency));
                    if (isEnough)
                    {
                        GameState.IncrementCurrencyCount(item.CurrentCostInfo.currency, -item.CurrentCostInfo.cost);
                        onBuyOneSuccess();
                    }
                    else
                    {
                        SuggestBuyProduct.Instance.CheckShowBuyDialogue(item, null, null);
                    }
                    // Only the first consumable chest counts, and the return ends the search
                    // whether or not it was bought.
                    return;
                }
            }
        }
    }

    void OnClickTen()
    {
        mysteryChestItem = GetTenMysteryBoxItem();
        if (mysteryChestItem != null)
        {
            string channel = Normerix1Manager.Instance.GetChannelName();
            // The arguments are the shown price, the title key, the box count and the currency
            // key, all used in the message format.
            ShowBuyDialouge(mysteryChestItem, "4", "SHOP_LIST_TITLE11", "10", "SHOP_BuyTen");
        }
        else
        {
            Debug.LogWarning("we find no Item_TenMysteryBox in ItemManager!");
        }
    }

    public void ShowBuyDialouge(Item_TenMysteryBox item, string price, string listTitle, string currencyNum, string currencyType, System.Action<bool> delega = null)
    {
        MenuManager menuManager = MenuManager.Instance;
        ItemManager itemManager = ItemManager.Instance;
        Locale locale = LocaleManager.Instance.locale;
        DialogueFriends dialog = TransformUtils.Instantiate(menuManager.DefaultThreeButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore) as DialogueFriends;
        dialog.transform.localScale = Vector3.one;
        dialog.name = "BuyDialouge";

        // The message fills SHOP_BuyTen with the localized currency, price, localized title, count
        // and currency again; OK pops the dialogue before starting the purchase, and Cancel only
        // pops it.
        dialog.Setup(
            locale.Localise("SHOP_Title_Ten"),
            string.Format(locale.Localise("SHOP_BuyTen"), locale.Localise(currencyType), price, locale.Localise(listTitle), currencyNum, locale.Localise(currencyType)),
            locale.Localise("SHOP_BuyTen_OK"), delegate() { menuManager.PopDialogue(); OnResult(); },
            locale.Localise("GUI_CANCEL"), delegate() { OnClickCancel(); }
        );
        // If the menu manager refuses the push, the dialogue just created is destroyed.
        if (!menuManager.Push(dialog))
        {
            Destroy(dialog.gameObject);
        }
    }

    void OnClickCancel()
    {
        MenuManager menuMgr = MenuManager.Instance;
        menuMgr.PopDialogue();
    }

    public void OnResult()
    {
        // BuyItem runs only when the purchase dialog manager returns true.
        if (PurchaseDialogManager.Instance.ShowPurchaseDialog(mysteryChestItem))
        {
            ItemManager.Instance.BuyItem(mysteryChestItem);
        }
    }

    private Item_TenMysteryBox GetTenMysteryBoxItem()
    {
        Item_TenMysteryBox item = null;
        ItemSet set = ItemManager.Instance.GetItemSet("hideitem");
        // Expects the hideitem set to exist. If several ten-box items are present the last one is
        // returned, and if there are none the result is null.
        foreach (Item i in set.items)
        {
            if (i is Item_TenMysteryBox)
            {
                item = i as Item_TenMysteryBox;
            }
        }
        return item;
    }

    public void InitPriceLabel()
    {
        Locale locale = LocaleManager.Instance.locale;
        string localstring = locale.Localise("GUI_MYSTERY_GAIN_TEN_PRICE");
        string buyNum = "4";
        localstring = string.Format(localstring, buyNum);
        if (tenBuyLabel != null)
        {
            tenBuyLabel.text = localstring;
        }
    }
}
