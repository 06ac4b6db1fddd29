/*
 * Runs a panel where the player opens mystery containers held as consumables, switching between a
 * chest view and a reward view. Open resets the view elements and builds the list of owned
 * containers. A chest click opens the first container, or a daily box through
 * DoDailyMysteryBoxUse, and subscribes OnContainerOpened, which either follows a nested container
 * or starts CreateReward. Every view change goes through SetState, whose pop-in and pop-out
 * coroutines turn the panel collider off while they run. Exit hides the current view, then pushes
 * the post-game menu or closes the panel, depending on exitType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MysteryChestPanel : MonoBehaviour
{	
	/// <summary>
	/// Signature for onClose, which Close invokes after the panel is deactivated.
	/// </summary>
	public delegate void OnCloseHandler();
	public ShopItemList boosts;
	/// <summary>
	/// Disabled by BlockInputBuy while a container is opening or while the daily message is shown.
	/// </summary>
	public UIButton[] blockButtons;
	/// <summary>
	/// Disabled by BlockInputBack together with the optional coinBanner collider.
	/// </summary>
	public UIButton[] blockButtonBack;
	public BoxCollider coinBanner;

	/// <summary>
	/// One element that pops in or out during a view change. showDelay is waited before this
	/// element pops in; pop-out uses hideTransitionDelay instead.
	/// </summary>
	[System.Serializable]
	public class TransitionData
	{
		public Transform transform;
		public float showDelay = 0f;
	}
	
	/// <summary>
	/// Chooses what Exit does at the end. Shop also hides the counter and makes a reward click exit
	/// straight away.
	/// </summary>
	public enum ExitType{	PostGame, Shop };
	private enum State {	Chest, Reward };
		
   	/// <summary>
   	/// Filled by RefreshCurrentDailyMessage and shown by ShowCommentator.
   	/// </summary>
   	public GUICommentator.Message	dailyMessage			= new GUICommentator.Message();
	public float currencyEffectDelay 	= 1f;
	/// <summary>
	/// Seconds for PopIn's zero-to-one scale, and the value PopIn returns, so the punch that
	/// follows it is not waited for.
	/// </summary>
	public float showDuration			= 0.1f;
	public float punchDuration			= 0.5f;
	public float hideDuration			= 0.1f;
	/// <summary>
	/// Wait before each element pops out; elements pop out in reverse array order.
	/// </summary>
	public float hideTransitionDelay	= 0.1f;
	public GUICommentator		guiCommentator;
	/// <summary>
	/// When true, a chest click opens a daily box instead of an owned container, the counter is
	/// hidden and the commentator is shown.
	/// </summary>
	public bool isInDailyBoxState	= false;
	public UILabel				counter;
	public UILabel				instructions;
	public UILabel				rewardText;
	public UILabel				subtitle;
	public UITexture			mysteryChestTexture;
	public Transform			rewardNode;
	public TweenScale			spiralTweenScale;
	public MysteryPrizeList 	prizeList;
	public Transition			backButtonTransition;
	public Transition			prizeButtonTransition;
	public GameObject			rewardNameBanner;
	
	public Transform				giveCurrencyNode;
	public ParticleSystem			giveCoinEffect;
	public Transform				giveCoinTarget;
	public CurrencyLabel			coinLabel;
	
	public Sound[]					showChestSounds;
	public Sound[]					openChestSounds;
	public Sound[]					showRewardSounds;

	public TransitionData[]		chestTransitions;
	public TransitionData[]		rewardTransitions;
	
	public OnCloseHandler		onClose;
	public ExitType				exitType;
	/// <summary>
	/// Open overwrites this with an out-of-range value, so the first SetState always sees a change
	/// and finds no view to hide.
	/// </summary>
	private State				m_state	= State.Chest;
	
	/// <summary>
	/// Owned containers with a positive count. A click always opens index 0.
	/// </summary>
	private List<MysteryContainer> 	m_containers 	= new List<MysteryContainer>();
	/// <summary>
	/// Each CreateReward destroys the previous reward object and replaces it.
	/// </summary>
	private UIReward				m_currentReward;

	#region Public methods
	/// <summary>
	/// Does nothing if already in a_state. Otherwise it plays a sound for the new view and starts a
	/// coroutine that hides the old view's elements before showing the new ones. m_state changes at
	/// once, before the animations finish.
	/// </summary>
	private void SetState(State a_state)
	{
		if(m_state != a_state)
		{
			State kLastState	= m_state;
			switch(a_state)
			{
				// Entering into the chest state
			case State.Chest:
				SoundManager.Instance.PlayRandomSound(showChestSounds);
				if(kLastState == State.Reward)
					StartCoroutine(DoTransitionToFrom(chestTransitions, rewardTransitions));
				else
					StartCoroutine(DoTransitionToFrom(chestTransitions, null));
				break;
				
				// Entering into the reward state
			case State.Reward:
				SoundManager.Instance.PlayRandomSound(showRewardSounds);
				if(kLastState == State.Chest)
					StartCoroutine(DoTransitionToFrom(rewardTransitions, chestTransitions));
				else
					StartCoroutine(DoTransitions(rewardTransitions, true));
				break;
			}
			
			m_state	= a_state;
		}
	}
	
	/// <summary>
	/// Scales every view element to zero so the first SetState pops them in from nothing. The
	/// texture loaded here is released by Close. RefreshContainers, called below, enters the Chest
	/// state.
	/// </summary>
	public void Open()
	{
		mysteryChestTexture.mainTexture = AssetManager.LoadAsset<Texture>("gui_item_mysterybox");
		foreach(TransitionData kData in chestTransitions)
			kData.transform.localScale	= Vector3.zero;
		foreach(TransitionData kData in rewardTransitions)
			kData.transform.localScale		= Vector3.zero;

		collider.enabled	= true;
		m_state				= (State)(-1);		// Super hack to trigger the animation
		this.gameObject.SetActive(true);
		spiralTweenScale.Play(true);
		
		giveCoinEffect.enableEmission = false;
		
		RefreshContainers();
		RefreshCurrentDailyMessage();

		ActiveCommentator(isInDailyBoxState);
	}
	
	/// <summary>
	/// Keeps only MysteryContainers with CurrentCount above zero, in consumables order. The counter
	/// is refreshed only when ItemManager exists.
	/// </summary>
	public void RefreshContainers()
	{
		m_containers.Clear();
		if( ItemManager.Instance )
		{
			foreach(Consumable consumable in ItemManager.Instance.consumables)
				if(consumable is MysteryContainer && consumable.CurrentCount > 0)
					m_containers.Add(consumable as MysteryContainer);
			
			UpdateCounter();
		}
		// The label shows stored coins minus coins earned this session. For example, 500 stored
		// with 40 from the session shows 460.
		if(!coinLabel.UseProfileCurrency)
			coinLabel.SetExternalAmount(GameState.GetCurrencyCount(Currency.Coin) - SkiGameManager.Instance.SessionCoinCount, true);
		
		if(isInDailyBoxState)
		{	
			prizeButtonTransition.SetAutoHide();
		}
		else if(m_containers.Count > -1)
			prizeButtonTransition.SetAutoShow();
		
		SetState(State.Chest);
	}
	
	/// <summary>
	/// Deactivates the panel, releases the chest texture, then notifies onClose if it is set.
	/// </summary>
	public void Close()
	{
		this.gameObject.SetActive(false);
		AssetManager.UnloadTexture(mysteryChestTexture.material);
		if(onClose != null)
			onClose();
	}
	#endregion
	
	#region Callbacks
	/// <summary>
	/// Unsubscribes first, so the handler runs once per Use. An emptied container leaves the list,
	/// so the next click opens the next container. A nested container item is not shown; its own
	/// OnOpen is routed back here instead.
	/// </summary>
	private void OnContainerOpened(MysteryContainer container, MysteryItem mysteryItem)
	{
		container.OnOpen -= OnContainerOpened;

		if(container.CurrentCount == 0)
			m_containers.Remove(container);

		Debug.Log("Opened " + container.name +" and received "+ mysteryItem.item.name +". "+container.CurrentCount +" remain");
		
		// We want to open more items if we just opened a box
		if(mysteryItem.item is Item_MysteryContainer)
		{
			Item_MysteryContainer containerItem = mysteryItem.item as Item_MysteryContainer;
			containerItem.mysteryContainer.OnOpen += OnContainerOpened;
		}
		else if(mysteryItem.item.uiRewardData.prefab != null)	// Create our reward in the 3D world
		{
			SoundManager.Instance.PlayRandomSound(openChestSounds);
			Debug.Log("Creating Reward " + mysteryItem.item);
			StartCoroutine(CreateReward(mysteryItem.item));
		}

		UpdateCounter();
	}
	
	/// <summary>
	/// Turns the collider off, hides whichever view is current, then shrinks the spiral before
	/// acting on exitType.
	/// </summary>
	private IEnumerator Exit()
	{
		if( boosts != null )
			boosts.RefreshCountText();

		collider.enabled = false;
		
		giveCoinEffect.enableEmission = false;
		switch(m_state)
		{
		case State.Chest:
			yield return StartCoroutine(DoTransitions(chestTransitions, false));
			break;
		case State.Reward:
			yield return StartCoroutine(DoTransitions(rewardTransitions, false));
			break;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		spiralTweenScale.Play(false);
		
		// Wait one frame before performing the next action
		yield return new WaitForSeconds(0.01f);
		
		yield return null;
		
		switch(exitType)
		{
		case ExitType.PostGame:
			MenuManager.Instance.Push(SkiGameManager.Instance.GetPostGameMenu());
			break;
		case ExitType.Shop:
			Close();
			break;
		}
	}
	
	/// <summary>
	/// inOut true pops elements in from first to last, waiting each element's showDelay first.
	/// false pops them out from last to first. Only after the final element does it wait that
	/// element's duration. For example, three elements with showDelay 0.1 and showDuration 0.1
	/// finish after 0.4 s.
	/// </summary>
	private IEnumerator DoTransitions(TransitionData[] transitions, bool inOut, bool instant = false)
	{
		if(inOut == true)
		{
			for(int i = 0; i < transitions.Length; i++)
			{
				TransitionData t	= transitions[i];
				yield return new WaitForSeconds(instant ? 0f : t.showDelay);
				t.transform.gameObject.SetActive(true);
				float fDuration		= PopIn(t.transform, instant);
				
				if(i == (transitions.Length -1))
					yield return new WaitForSeconds(fDuration);
			}
		}
		else
		{
			for(int i = transitions.Length-1; i >=0; i--)
			{
				TransitionData t	= transitions[i];
				yield return new WaitForSeconds(instant ? 0f : hideTransitionDelay);
				float fDuration =	PopOut(t.transform, instant);
				
				if(i == (0))
					yield return new WaitForSeconds(fDuration);
			}
		}
	}
	
	/// <summary>
	/// Hides the old view, then shows the new one, keeping the collider off throughout. A null
	/// array skips that half.
	/// </summary>
	private IEnumerator DoTransitionToFrom(TransitionData[] toTransitions, TransitionData[] fromTransitions)
	{
		collider.enabled = false;
		
		if(fromTransitions != null)
			yield return StartCoroutine(DoTransitions(fromTransitions, false));
		if(toTransitions != null)
			yield return StartCoroutine(DoTransitions(toTransitions, true));
			
		collider.enabled = true;
	}
	
	/// <summary>
	/// Hides the name banner for the four character-token packs and shows it for every other
	/// reward.
	/// </summary>
	private IEnumerator CreateReward(Item item)
	{
		giveCoinEffect.enableEmission = false;
		
		Item_CurrencyPack currencyPack = item as Item_CurrencyPack;
		if( currencyPack )
		{
			if (currencyPack.CurrencyPackCurrency == Currency.CharacterToken0
			    || currencyPack.CurrencyPackCurrency == Currency.CharacterToken1
			    || currencyPack.CurrencyPackCurrency == Currency.CharacterToken2
			    || currencyPack.CurrencyPackCurrency == Currency.CharacterToken3)
			{
				rewardNameBanner.SetActive(false);
			}
			else
			{
				rewardNameBanner.SetActive(true);
			}
		}
		else
		{
			rewardNameBanner.SetActive(true);
		}

		if(m_currentReward)
			Destroy(m_currentReward.gameObject);
			
		m_currentReward     	= UIReward.CreateReward(item.uiRewardData, rewardNode);
		rewardText.text     	= LocaleManager.Instance.locale.Localise(item.displayName);
		SetState(State.Reward);
		
		Locale locale	= LocaleManager.Instance.locale;
		
		// Set the subtitle text
		if(currencyPack)
		{
			int numCurrencyPacks        = currencyPack.Amount;
			Currency currencyPackCurrency  = currencyPack.CurrencyPackCurrency;
			if (currencyPackCurrency == Currency.Coin ||
			    currencyPackCurrency == Currency.Gem)
			{
				// For example, a 1500-coin pack reads "1,500" followed by the localised currency
				// word for that amount.
				subtitle.text = numCurrencyPacks.ToString("N0") + " " + locale.GetLocalisedString(CurrencyHelper.GetLanguageKey(currencyPackCurrency, numCurrencyPacks));
			}
			else
			{
				subtitle.text = locale.GetLocalisedString("GUI_PRIZE_TAP_TO_COLLECT");
			}
				
			if(currencyPack.CurrencyPackCurrency == Currency.Coin)
			{
				// Give the player the coins
				if(!coinLabel.UseProfileCurrency)
				{
					// Adds the won coins on top of the pre-session amount. For example, 500
					// stored, 40 from the session and 100 won gives 560.
					int coinLabelAmount	= GameState.GetCurrencyCount(Currency.Coin) - SkiGameManager.Instance.SessionCoinCount + numCurrencyPacks;
					coinLabel.SetExternalAmount(coinLabelAmount, false);
				}
				// Uses the particles' flight time as the label's delay.
				coinLabel.AddDelay(UpdateCurrencyEffectDirection());
				giveCoinEffect.enableEmission = true;
				
				yield return null;
				// Re-aims the particles every frame while the label is still updating, then stops
				// them.
				while(coinLabel.Updating)
				{
					UpdateCurrencyEffectDirection();
					yield return null;
				}
				
				giveCoinEffect.enableEmission = false;
			}
		}
		else
		{
			subtitle.text = locale.GetLocalisedString("GUI_PRIZE_TAP_TO_COLLECT");
		}
	}
	
	/// <summary>
	/// Sets the particle lifetime to distance divided by start speed, so particles die at the
	/// target. For example, 6 units at speed 3 gives 2 s. Returns that lifetime.
	/// </summary>
	private float UpdateCurrencyEffectDirection()
	{
		giveCurrencyNode.LookAt(giveCoinTarget);
		
		float fDistance = Mathf.Abs((giveCoinTarget.position - giveCurrencyNode.position).magnitude);

		float fLifeTime	= fDistance / giveCoinEffect.startSpeed;

		giveCoinEffect.startLifetime	= fLifeTime;
		
		return giveCoinEffect.startLifetime;
	}
	
	/// <summary>
	/// Shows "xN" only when N is more than one, outside Shop and daily mode. When nothing is left
	/// outside those modes, the instructions switch to the buy text.
	/// </summary>
	private void UpdateCounter()
	{
		int num = 0;
		foreach(MysteryContainer container in m_containers)
			num += container.CurrentCount;
			
		if (isInDailyBoxState)
		{
			counter.enabled	= false;
		}
		else if(num > 1 && exitType != ExitType.Shop)
		{
			counter.enabled	= true;
			counter.text	= "x"+num;
		}
		else
			counter.enabled	= false;

		if( num == 0 && exitType != ExitType.Shop && !isInDailyBoxState )
		{
			// change the GUI to buy a toy
			LocalizeWidget locl = instructions.GetComponent<LocalizeWidget>();
			if( locl != null )
			{
				locl.key = "GUI_MYSTERY_BUY";
				locl.Localize();
			}
		}
		else
		{
			LocalizeWidget locl = instructions.GetComponent<LocalizeWidget>();
			if( locl != null )
			{
				locl.key = "GUI_MYSTERY_CHEST_INSTRUCTIONS";
				locl.Localize();
			}
		}
	}
	
	/// <summary>
	/// With no owned containers, only the first MysteryContainer in consumables is checked, and its
	/// prizes are shown only if it is Common. Otherwise it shows the prizes of the container a
	/// click would open.
	/// </summary>
	public void ShowPrizeList()
	{
		if(m_containers.Count < 1)
		{
			foreach(Consumable item in ItemManager.Instance.consumables)
			{
				if(item is MysteryContainer)
				{
					if((item as MysteryContainer).rarity == MysteryItem.Rarity.Common)
					{
						prizeList.Show(item as MysteryContainer);
					}
					break;
				}
			}		
		}
		else
		{
			prizeList.Show(m_containers[0]);
			backButtonTransition.SetAutoShow();
			prizeButtonTransition.SetAutoHide();
		}
	}
	
	public void HidePrizeList()
	{
		prizeList.Hide();
		backButtonTransition.SetAutoHide();
		prizeButtonTransition.SetAutoShow();
	}
	#endregion
	
	#region Private methods
	/// <summary>
	/// Kills running tweens on the target, then chains a linear zero-to-one scale with a 0.2 punch.
	/// </summary>
	private float PopIn(Transform target, bool instant = false)
	{
		Go.killAllTweensWithTarget(target);
		GoTweenChain chain = new GoTweenChain();

		// Show
		chain.append(new GoTween(target, instant ? 0f : showDuration, new GoTweenConfig()
			.setEaseType(GoEaseType.Linear)
			.scalePath(new GoSpline(new Vector3[]{Vector3.zero, Vector3.one}), false)
		));
		// Punch up
		chain.append(new GoTween(target, instant ? 0f : punchDuration, new GoTweenConfig()
			.scale(0.2f, true)
			.setEaseType(GoEaseType.PunchIn)
		));
			
		chain.play();
		
		return (instant ? 0f : showDuration);
	}
	
	private float PopOut(Transform target, bool instant = false)
	{
		Go.killAllTweensWithTarget(target);		
		Go.to(target, instant ? 0f : hideDuration, new GoTweenConfig()
			.setEaseType(GoEaseType.Linear)
			.scalePath(new GoSpline(new Vector3[]{Vector3.one, Vector3.zero}), false)
		);
		
		return (instant ? 0f : hideDuration);
	}
	
	/// <summary>
	/// In the chest view this opens a box and blocks input until the reward is dismissed. A
	/// daily-mode success leaves daily mode. In the reward view, Shop exits; otherwise it returns
	/// to the chest and unblocks input.
	/// </summary>
	private void    OnClick()
	{
		switch(m_state)
		{
		case State.Chest:
		{
			if ( isInDailyBoxState )
			{
				Debug.Log("daily box to open");
				if( DoDailyMysteryBoxUse() )
				{
					isInDailyBoxState = false;
				}
			}
			else if(m_containers.Count > 0)
			{
				SetState(State.Reward);
				MysteryContainer container = m_containers[0];
				container.OnOpen	+= OnContainerOpened;
				container.Use();
				BlockInput(true);
			}
			else
			{
				Debug.Log("no box to open");
			}
			break;
		}
		case State.Reward:
			giveCoinEffect.enableEmission = false;
			if(exitType == ExitType.Shop)
				StartCoroutine(Exit());
			else
			{
				SetState(State.Chest);
				BlockInput(false);
				UpdateCounter();
				prizeButtonTransition.SetAutoShow();
			}
			break;
		}
	}
	
	public void	StartExit()
	{
		StartCoroutine(Exit());
	}
	
	public void BlockInput(bool isBlock)
	{
		BlockInputBuy(isBlock);
		BlockInputBack(isBlock);
	}

	public void BlockInputBuy(bool isBlock)
	{
		foreach(UIButton button in blockButtons)
		{
			button.isEnabled = !isBlock;
		}
	}

	public void BlockInputBack(bool isBlock)
	{
		foreach(UIButton button in blockButtonBack)
		{
			button.isEnabled = !isBlock;
		}		
		if(coinBanner)
		{
			coinBanner.enabled = !isBlock;
		}
	}
	
	/// <summary>
	/// Switches to Reward before searching. TryUse is called only for non-Rare containers, and the
	/// first success adds one to that container's count before Use. Returns false if none
	/// qualifies, and the Reward state stays set.
	/// </summary>
	public bool DoDailyMysteryBoxUse()
	{
		HideCommentator();

		SetState(State.Reward);
		
		// Find container to open
		foreach(Consumable item in ItemManager.Instance.consumables)
		{
			if(item is MysteryContainer)
			{
				MysteryContainer  container = item as MysteryContainer;
				
				if((container.rarity != MysteryItem.Rarity.Rare) 
				   && DailyMysteryBoxManager.Instance.TryUse())
				{
					++container.CurrentCount;
					container.OnOpen	+= OnContainerOpened;
					container.Use();
					BlockInput(true);
					return true;
				}				
			}
		}

		return false;
	}

	/// <summary>
	/// Only in daily mode: sets the text and expression from the box state, shows them and blocks
	/// the buy buttons.
	/// </summary>
	public void RefreshCurrentDailyMessage()
	{
		if(isInDailyBoxState)
		{
			DailyMysteryBoxManager.BoxState boxState	= DailyMysteryBoxManager.Instance.GetDailyBoxState();
			switch(boxState)
			{
			case DailyMysteryBoxManager.BoxState.Already:
				dailyMessage.text		= "You got it!";
				dailyMessage.expression	= GUICommentator.Expression.Sad;
				break;
			case DailyMysteryBoxManager.BoxState.Ready:
				dailyMessage.expression	= GUICommentator.Expression.Happy;
				dailyMessage.text		= "GUI_BOX_DETAIL_A";
				break;
			case DailyMysteryBoxManager.BoxState.CheatReady:
				dailyMessage.expression	= GUICommentator.Expression.Scared;
				dailyMessage.text		= "Cheatting?";
				break;
			default:
				dailyMessage.expression	= GUICommentator.Expression.Scared;
				dailyMessage.text		= "I am lost!";
				break;
			}
			ShowCommentator();
			BlockInputBuy(true);
		}
	}

	/// <summary>
	/// Invoke finds DisActiveCommentator by name, so renaming that method breaks the delayed
	/// two-second deactivation.
	/// </summary>
	public void HideCommentator()
	{
		if (guiCommentator != null)
		{
			guiCommentator.transition.SetAutoHide();
			Invoke("DisActiveCommentator",2);
		}
	}
	
	public void ActiveCommentator(bool active)
	{
		if (guiCommentator != null)
		{
			guiCommentator.gameObject.SetActive(active);
		}
	}
	
	public void DisActiveCommentator()
	{
		ActiveCommentator(false);
	}
	
	public void ShowCommentator()
	{
		if (guiCommentator != null)
		{
			guiCommentator.gameObject.SetActive(true);
			guiCommentator.ShowMessage(dailyMessage);
		}
	}

	#endregion
}
