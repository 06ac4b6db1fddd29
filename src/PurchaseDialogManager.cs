using UnityEngine;

/// <summary>
/// The dialogues of a real-money purchase started outside the shop (push offers, quick gem packs,
/// the ten chests): ShowPurchaseDialog checks the item can be bought, then the processing dialogue
/// shows while the store works, and the TryHideAndShow... calls (made by ShopItemDetail for every
/// answer) replace it with the result and call the callback with the outcome when it is closed.
/// Purchases that ShopItemDetail starts itself show its own dialogues, so nothing is shown here.
/// </summary>
public class PurchaseDialogManager : MonoBehaviour
{
    private static PurchaseDialogManager m_instance;

    public static PurchaseDialogManager Instance
    {
        get
        {
            // Created on first use.
            if (m_instance == null)
            {
                GameObject go = new GameObject("_PurchaseDialogManager");
                m_instance = go.AddComponent<PurchaseDialogManager>();
            }
            return m_instance;
        }
    }

    private Item m_requestedItem;           // allowed by ShowPurchaseDialog this frame
    private int m_requestFrame = -1;
    private System.Action<bool> m_requestCallback;

    private Item m_purchaseItem;            // the purchase this manager is showing
    private System.Action<bool> m_purchaseCallback;
    private bool m_restoring;

    private System.Func<Dialogue> m_nextDialogue;   // made and shown when the stacks are still
    private Dialogue m_shownDialogue;

    /// <summary>
    /// Returns true when the item may be bought (the caller then calls ItemManager.BuyItem);
    /// otherwise says why not, calling callback(false) when that is closed.
    /// </summary>
    public bool ShowPurchaseDialog(Item item, System.Action<bool> callback = null)
    {
        StoreManager store = StoreManager.Instance;
        if (!store.IsBillingSupported || !store.CanPurchaseItem(item))
        {
            Locale locale = LocaleManager.Instance.locale;
            ShowResult(locale.Localise("GUI_SORRY"), locale.Localise(store.IsBillingSupported ? "GUI_PURCHASE_NOT_AVAILABLE" : "GUI_IAP_NOT_AVAILABLE"), false, callback);
            return false;
        }

        // The processing dialogue waits for the purchase itself: a caller may ask first and
        // confirm with the player before buying.
        m_requestedItem = item;
        m_requestFrame = Time.frameCount;
        m_requestCallback = callback;
        return true;
    }

    /// <summary>
    /// Called by ItemManager.BuyItem: a purchase asked for just before is now waiting for the store.
    /// </summary>
    public void OnPurchaseStarted(Item item)
    {
        if (item != m_requestedItem || m_requestFrame != Time.frameCount)
            return;

        m_requestedItem = null;
        m_purchaseItem = item;
        m_purchaseCallback = m_requestCallback;
        ShowProcessing();
    }

    public void TryHideAndShowPurchaseSuccessDialog(string purchaseMessageKey, Item item)
    {
        if (m_purchaseItem == null || item != m_purchaseItem)
            return;

        m_purchaseItem = null;
        Locale locale = LocaleManager.Instance.locale;
        ShowResult(locale.Localise("GUI_PURCHASE_SUCCESS"), string.Format(locale.Localise(purchaseMessageKey), locale.Localise(item.displayName)), true, m_purchaseCallback);
    }

    public void TryHideAndShowPurchaseFailDialog(string error)
    {
        if (m_purchaseItem == null)
            return;

        m_purchaseItem = null;
        ShowResult(LocaleManager.Instance.locale.Localise("GUI_PURCHASE_ERROR"), error, false, m_purchaseCallback);
    }

    public void ShowRestoreDialog()
    {
        m_restoring = true;
        ShowProcessing();
    }

    public void TryHideAndShowRestoreDialog(bool success, System.Action<bool> callback)
    {
        if (!m_restoring)
            return;

        m_restoring = false;
        Locale locale = LocaleManager.Instance.locale;
        ShowResult(locale.Localise(success ? "GUI_PURCHASE_SUCCESS" : "GUI_PURCHASE_ERROR"), locale.Localise(success ? "GUI_RESTORE_COMPLETE" : "GUI_RESTORE_ERROR"), success, callback);
    }

    private void ShowProcessing()
    {
        m_nextDialogue = () =>
        {
            MenuManager menuManager = MenuManager.Instance;
            Locale locale = LocaleManager.Instance.locale;

            Dialogue dialogue = TransformUtils.Instantiate(menuManager.DefaultBlockingDialogue, menuManager.DialogueRoot);
            dialogue.name = "ProcessingPurchase";
            dialogue.transform.localScale = Vector3.one;
            dialogue.Setup(locale.Localise("GUI_PURCHASE_PROCESSING"), locale.Localise("GUI_PURCHASE_PROCESSING_DESC"), null, null);
            return dialogue;
        };
    }

    // OK closes it and calls callback with success.
    private void ShowResult(string title, string text, bool success, System.Action<bool> callback)
    {
        m_nextDialogue = () =>
        {
            MenuManager menuManager = MenuManager.Instance;
            Locale locale = LocaleManager.Instance.locale;

            Dialogue dialogue = TransformUtils.Instantiate(menuManager.DefaultOneButtonDialogue, menuManager.DialogueRoot);
            dialogue.name = "PurchaseResult";
            dialogue.transform.localScale = Vector3.one;
            dialogue.Setup(title, text, locale.Localise("GUI_OK"), () =>
            {
                menuManager.PopDialogue();
                if (callback != null)
                    callback(success);
            });
            return dialogue;
        };
    }

    /// <summary>
    /// The next dialogue goes up once neither menu stack is moving, in place of the one shown
    /// before if that is still on top.
    /// </summary>
    void Update()
    {
        MenuManager menuManager = MenuManager.Instance;
        if (m_nextDialogue == null || menuManager.IsBlocked)
            return;

        Dialogue dialogue = m_nextDialogue();
        m_nextDialogue = null;

        if (m_shownDialogue && menuManager.CurrentDialogue() == m_shownDialogue)
            menuManager.PopAndPush(dialogue);
        else
            menuManager.Push(dialogue);
        m_shownDialogue = dialogue;
    }
}
