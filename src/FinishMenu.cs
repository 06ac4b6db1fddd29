/*
 * Runs the end-of-run results screen, which counts the score and this session's coins up from
 * zero. OnOpen points the coin counter at the total from before the session, and one second later
 * BeginCounting hands it the real total. Update then steps the score toward SkiGameManager's
 * current score and derives the coin label from how far the counter has advanced, switching to
 * Ready once both reach their targets. Buying the coin doubler adds the session coins again and
 * restarts counting from a raised base. The doubler button is shown every frame only while that
 * item is locked and purchasable.
 */
using UnityEngine;
using System;

public class FinishMenu : Menu
{
    /// <summary>
    /// Category and index that select the coin doubler item in ItemManager, used by Update and both
    /// dialog methods.
    /// </summary>
    public string shopItemCategory = "product";
    public int shopItemIndex = 1;

    public UILabel scoreLabel;
	public CurrencyLabel coinCounter;
    public UILabel sessionCoinCountLabel;
	public UIButton coinDoublerButton;
	
	public Transition coinDoublerDialogTransition;
	public Transition blockerTransition;
	public Transition backButtonTransition;

    public ShopItem shopItem;
    public GameObject randromItem;
    public ShopItemDetail itemDetail;
    public AskForReview askForReview;
    public Transition[] sideButtonTransitions;
	
	/// <summary>
	/// Score units added per second while counting.
	/// </summary>
	public float scoreCountSpeed;
	
	private State m_state;
	
	private int score;
	private int previousCoinTotal;
	
	/// <summary>
	/// Coins already shown by an earlier count. It is zero at first and set to SessionCoinCount
	/// after a doubler purchase, so the label continues upward instead of restarting.
	/// </summary>
	private int sessionCoinCountBase;
	private int sessionCoinCount;

    enum State
    {
        Idle,
        Counting,
        Ready
    }

    public override void OnOpen()
    {
        base.OnOpen();

        m_state = State.Idle;
		
		score = 0;

        // GameState's total already includes the session's coins, so subtracting them gives the
        // pre-session total the counter starts from.
        previousCoinTotal = GameState.GetCurrencyCount(Currency.Coin) - SkiGameManager.Instance.SessionCoinCount;
		coinCounter.SetExternalAmount(previousCoinTotal, true);
		
		sessionCoinCountBase = 0;
		sessionCoinCount = 0;
		
		UpdateLabels();
		
		// The screen stays Idle for one second before counting begins.
		Invoke("BeginCounting", 1f);

        Assets.Scripts.UI.Guide.GuideManager.Instance.Show(Assets.Scripts.UI.Guide.GuideManager.EnumGuideType.LevelUp);

        if(Normerix1Manager.Instance.NeedShowAds() == true)
        {
            Normerix1Manager.Instance.DoShowShowAds();
        }

        RequestDailyHintRefresh();
    }
	
	public override void OnClose()
	{
		base.OnClose();
		
		CloseCoinDoubleDialog();
		
		// Drops any AskForReview call still scheduled from reaching Ready, so it cannot fire after
		// the menu has closed.
		CancelInvoke("AskForReview");
	}
	
	public override bool OnBack()
	{
        // Back always returns to the title restart and reports the key as handled.
        SkiGameManager.Instance.Restart(SkiGameManager.RestartMode.Title);
		return true;
	}
	
	private void Update()
	{
        Item item = ItemManager.Instance.GetItemSet(shopItemCategory).items[shopItemIndex];
        coinDoublerButton.gameObject.SetActive(!item.Unlocked && StoreManager.Instance.CanPurchaseProduct(item as Item_Product));

		UpdateLabels();
		
		switch (m_state)
		{
			case State.Idle:
			{
			}
			break;
			
			case State.Counting:
			{
				int currentScore = (int)SkiGameManager.Instance.CurrentScore;
                score = IncrementValue(score, currentScore, scoreCountSpeed);
				
				int sessionCoinCountCurrent = sessionCoinCountBase + SkiGameManager.Instance.SessionCoinCount;
				// The coin label follows the counter's own animation rather than stepping itself;
				// it equals the base plus how far the counter has moved past previousCoinTotal.
				sessionCoinCount = sessionCoinCountBase + coinCounter.Counter - previousCoinTotal;
				
				// Ready is entered only when both the score and the coins have reached their
				// targets, and only then is AskForReview scheduled.
				if (score == currentScore && sessionCoinCount == sessionCoinCountCurrent)
				{
                    m_state = State.Ready;

                    Invoke("AskForReview", 2f);
				}
			}
			break;
			
			case State.Ready:
			{
			}
			break;
		}
	}

    private void AskForReview()
    {
    }
	
	private void UpdateLabels()
	{
		scoreLabel.text = score.ToString("N0");
		sessionCoinCountLabel.text = sessionCoinCount.ToString("N0");
	}
	
	private void BeginCounting()
	{
		m_state = State.Counting;
		
		coinCounter.SetExternalAmount(GameState.GetCurrencyCount(Currency.Coin));
	}
	
	/// <summary>
	/// Moves value toward target by deltaTime*speed, clamped so it never overshoots and never
	/// decreases. For example, value 990, target 1000 and a step of 20 give min(20, 10) = 10, so it
	/// returns 1000.
	/// </summary>
	private int IncrementValue(int value, int target, float speed)
	{
		float dv = value;
		
		if (value < target)
		{
			float inc = Mathf.Clamp(Time.deltaTime * speed, 0f, target - value);
			dv += inc;
		}
		
		return (int)dv;
	}

    /// <summary>
    /// Shows the doubler dialog, blocker and back button, points shopItem at the doubler item and
    /// hides the side buttons; CloseCoinDoubleDialog reverses each of these steps.
    /// </summary>
    public void OpenCoinDoubleDialog()
    {
        randromItem.SetActive(false);

        backButtonTransition.SetAutoShow();
		coinDoublerDialogTransition.SetAutoShow();
		blockerTransition.SetAutoShow();

        shopItem.ItemSet = ItemManager.Instance.GetItemSet(shopItemCategory);
        shopItem.Item = shopItem.ItemSet.items[shopItemIndex];

        foreach (Transition transition in sideButtonTransitions)
        {
            transition.SetAutoHide();
        }
    }
	
	public void CloseCoinDoubleDialog()
    {
        randromItem.SetActive(true);

        coinDoublerDialogTransition.SetAutoHide();
        Item item = ItemManager.Instance.GetItemSet(shopItemCategory).items[shopItemIndex];
        coinDoublerButton.gameObject.SetActive(!item.Unlocked && StoreManager.Instance.CanPurchaseProduct(item as Item_Product));
		blockerTransition.SetAutoHide();
		backButtonTransition.SetAutoHide();

        foreach (Transition transition in sideButtonTransitions)
        {
            transition.SetAutoShow();
        }
	}
	
	/// <summary>
	/// Hides the doubler dialog and starts the purchase through itemDetail. Dialogues it raises
	/// replace the top dialogue through OnPushDialogue, and the result arrives in OnItemPurchased.
	/// </summary>
	public void OpenCoinDoubleStore()
	{
        backButtonTransition.SetAutoHide();
		coinDoublerDialogTransition.SetAutoHide();
		
		MenuManager menuManager = MenuManager.Instance;
		
        Item_CoinDoubler coinDoubler = shopItem.Item as Item_CoinDoubler;
		Locale locale = LocaleManager.Instance.locale;
		string formattedCost = StoreManager.Instance.GetProductFormattedCost(coinDoubler);
		
		string message = string.Format(locale.Localise("GUI_PURCHASE_CONFIRMATION"), locale.Localise(coinDoubler.displayName), formattedCost);
		
		Dialogue confirmDialog = TransformUtils.Instantiate(menuManager.DefaultTwoButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore);
		confirmDialog.transform.localScale = Vector3.one;
		confirmDialog.name = "CoinDoublerPurchaseConfirm";
		
		itemDetail.ShopItem = shopItem;
		// Subscribed on every attempt and removed in OnItemPurchased, so each attempt handles
		// exactly one result.
		itemDetail.OnItemPurchased += OnItemPurchased;
		itemDetail.OnClickInternal(OnPushDialogue);

		UnityEngine.Object.Destroy(confirmDialog.gameObject);
	}
	
	public bool OnPushDialogue(Dialogue d)
	{
		MenuManager menuManager = MenuManager.Instance;
        return menuManager.PopAndPush(d);
	}
	
	private void OnItemPurchased(Item item, bool success)
	{
		itemDetail.OnItemPurchased -= OnItemPurchased;
		
		if (success)
		{
			CloseCoinDoubleDialog();
			
			// The doubling: the session's coins are credited a second time.
			GameState.IncrementCurrencyCount(Currency.Coin, SkiGameManager.Instance.SessionCoinCount);

            // After a purchase with SessionCoinCount 50, the base becomes 50 and the counter
            // restarts at total-50. The label therefore counts from 50 up to 100.
            sessionCoinCountBase = SkiGameManager.Instance.SessionCoinCount;

			previousCoinTotal = GameState.GetCurrencyCount(Currency.Coin) - SkiGameManager.Instance.SessionCoinCount;
			coinCounter.SetExternalAmount(previousCoinTotal, true);
			
			GameState.Save();

			Invoke("BeginCounting", 1f);
		}
		else
		{
			// A failed purchase returns to the doubler dialog.
			OpenCoinDoubleDialog();
		}
	}

    public void RequestDailyHintRefresh()
    {
        DailyHintManager.Instance.needRefresh = true;
    }
}
