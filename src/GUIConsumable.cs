/*
 * Drives a HUD button for one Consumable. It shows the stock count and accepts clicks only while
 * the game manager is in activeGameState. A click with stock left uses the item and animates the
 * sprite fill from its cooldown. With none left, a click on the magnet or boost pauses the game,
 * mutes sound and opens a buy dialogue. Buying spends coins or hands off to SuggestBuyProduct; the
 * dialogue's outcomes unpause when still paused, restore music and SFX from flags saved in
 * GameState at click time, and pop back to the pause menu.
 */
using UnityEngine;
using System.Collections;

public class GUIConsumable : MonoBehaviour
{
	public Consumable consumable;
	public SkiGameManager.State activeGameState = SkiGameManager.State.Playing;
	
	public Transition transition;
	public UISprite sprite;
	public UILabel countText;
	public ShakeScale ShakeScaleEffect;

	/// <summary>
	/// Holds what the latest Use returned; UpdateActive keeps looping while this tests true.
	/// </summary>
	Consumable instance;
	/// <summary>
	/// Set only by OnGameStateChanged; gates UseConsumable in OnClick.
	/// </summary>
	bool canClick;
	
	void OnEnable()
	{
		SkiGameManager gameManager = SkiGameManager.Instance;
		gameManager.OnStateChanged += new SkiGameManager.OnStateChangedDelegate(OnGameStateChanged);
	
		UpdateCountText();
		
		// Applies the state already in effect, since the event only reports later changes.
		OnGameStateChanged(gameManager.CurrentState);
		// Resumes the cooldown display if an earlier instance is still alive; otherwise it goes
		// straight to setting the final fill.
		StartCoroutine(UpdateActive());
		
		if(ShakeScaleEffect != null && consumable != null){
			// The shake runs only while the item is in stock.
			ShakeScaleEffect.SetEnable(consumable.CurrentCount > 0);
		}
	}
	
	void OnDisable()
	{
		SkiGameManager gameManager = SkiGameManager.Instance;
		// Delegate removal matches by target and method, so this new delegate detaches the handler
		// added in OnEnable.
		gameManager.OnStateChanged -= new SkiGameManager.OnStateChangedDelegate(OnGameStateChanged);
	}

	void OnGameStateChanged(SkiGameManager.State state)
	{
		if(state == activeGameState)
		{
			UpdateCountText();
			// The AutoShow checks avoid retriggering a transition that is already in the wanted
			// state.
			if(!transition.AutoShow)
				transition.SetAutoShow();
			canClick = true;
		}else{
			if(transition.AutoShow)
				transition.SetAutoHide();
			canClick = false;
		}
	}

	void UseConsumable()
	{
		instance = consumable.Use();
		UpdateCountText();
		StartCoroutine(UpdateActive());		
	}
	
	IEnumerator UpdateActive()
	{
		while(instance)
		{
			sprite.fillAmount = instance.Cooldown;
			yield return null;
		}
		// Once the instance ends, the fill is reset by name: the magnet and boost go full, while
		// combo and rocket go full only with stock left and empty at 0. Other names keep the last
		// cooldown value.
		if(consumable.name == "CoinMagnet"){
			sprite.fillAmount = 1f;
		}
		if(consumable.name == "Booster_SuperBlueBoost"){
			sprite.fillAmount = 1f;
		}
		if(consumable.name == "ComboIncreaseMultiplier"){
			if(consumable.CurrentCount <= 0){
				sprite.fillAmount = 0;
			}else{
				sprite.fillAmount = 1;
			}
		}
		if(consumable.name == "StartingSkierOverride_Rocket"){
			if(consumable.CurrentCount <= 0){
				sprite.fillAmount = 0;
			}else{
				sprite.fillAmount = 1;
			}
		}
	}
	
	public void OnClick(){
		Locale locale = LocaleManager.Instance.locale;
		// Stores the current music and SFX settings as "true"/"false" before the buy paths mute
		// them. The resume paths read these strings back, and each click overwrites them.
		if(!SoundManager.Instance.MusicEnabled){
			GameState.SetString("NowMusicEnbale", "false");
			GameState.Save();
		}
		if(!SoundManager.Instance.SFXEnabled){
			GameState.SetString("NowSFXEnabled", "false");
			GameState.Save();
		}
		if(SoundManager.Instance.MusicEnabled){
			GameState.SetString("NowMusicEnbale", "true");
			GameState.Save();
		}
		if(SoundManager.Instance.SFXEnabled){
			GameState.SetString("NowSFXEnabled", "true");
			GameState.Save();
		}
		// Out of stock: the magnet dialogue opens only when no CoinMagnet is active, and the boost
		// dialogue only when CanUse is false. Other items do nothing.
		if(consumable.CurrentCount <= 0){
			if(consumable.name == "CoinMagnet"){
				if(CoinMagnet.Instance == null){
					SkiGameManager.Instance.Paused = true;
					SoundManager.Instance.MusicEnabled = false;
					SoundManager.Instance.SFXEnabled = false;
					// The price shown, 750, is the coin amount addSomeProp deducts for the magnet;
					// the boost uses 2500.
					showBuyPropDialogue("BUY_PROP_TITLE", "BUY_PROP_TEXT2", consumable.name, string.Format(locale.Localise("BUY_PROP_TEXT1"), 750), consumable.CurrentCount);
				}
			}else{
				if(consumable.name == "Booster_SuperBlueBoost" && !consumable.CanUse){
					SkiGameManager.Instance.Paused = true;
					SoundManager.Instance.MusicEnabled = false;
					SoundManager.Instance.SFXEnabled = false;
					showBuyPropDialogue("BUY_PROP_TITLE", "BUY_PROP_TEXT3", consumable.name, string.Format(locale.Localise("BUY_PROP_TEXT1"), 2500), consumable.CurrentCount);
				}
			}
		}else{
			if (consumable.CanUse && canClick)
			{
				UseConsumable();
				if(ShakeScaleEffect != null){
					ShakeScaleEffect.SetEnable(false);}
			}	
		}
	}
	
	public void showBuyPropDialogue(string title, string text, string textureName, string priceText, int propNum){
		MenuManager menuManager = MenuManager.Instance;
		Locale locale = LocaleManager.Instance.locale;
		
		
		// Created under DialogueRoot with its scale reset to one before it is set up.
		DialogueBuyProp buyPropDialogue = TransformUtils.Instantiate(menuManager.DefaultBuyPropButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore) as DialogueBuyProp;
		buyPropDialogue.transform.localScale = Vector3.one;
		buyPropDialogue.name = "BuyPropDialouge";
		
		buyPropDialogue.Setup(
			locale.Localise(title), 
			locale.Localise(text),
			locale.Localise("ITEM_BUY"),
			delegate(){
				// Buy pops the dialogue before granting; Cancel goes through resumeGame, which
				// pops it as well.
				menuManager.PopDialogue();
				addSomeProp();			
			}, 
			locale.Localise("GUI_CANCEL"),
			delegate(){
				resumeGame();
			},
			textureName,
			priceText,
			propNum
		);
			
		// If Push refuses the dialogue, the dialogue is destroyed so it is not left under
		// DialogueRoot, and the game resumes unless a dialogue still open will resume it.
		if( !menuManager.Push(buyPropDialogue) ) {
			Destroy(buyPropDialogue.gameObject);
			if(menuManager.CurrentDialogue() == null)
				OnResult(false);
		}
	}
	
	public void addSomeProp(){
		MenuManager menuManager = MenuManager.Instance;
		ItemSet singleUseItemSet = ItemManager.Instance.GetItemSet("singleuse");
		
		if(consumable.name == "CoinMagnet"){
			// With enough coins, the player gets 5 uses and pays 750: 1000 coins and count 0
			// become 250 coins and count 5.
			if(GameState.GetCurrencyCount(Currency.Coin)>=750){
				consumable.CurrentCount += 5;
				DialogueBuyProp.Instance.undateNum(consumable.CurrentCount);
				GameState.IncrementCurrencyCount(Currency.Coin, -750);
				
				// Same restore sequence as OnResult and resumeGame: unpause, re-enable sound from
				// the saved strings, pop back to the pause menu.
				if(SkiGameManager.Instance.Paused){
					SkiGameManager.Instance.Paused = false;
					if(GameState.GetString("NowMusicEnbale").Equals("true")){
						SoundManager.Instance.MusicEnabled = true;
					}else{
						SoundManager.Instance.MusicEnabled = false;
					}
					if(GameState.GetString("NowSFXEnabled").Equals("true")){
						SoundManager.Instance.SFXEnabled = true;
					}else{
						SoundManager.Instance.SFXEnabled = false;
					}
					
					menuManager.PopTo(SkiGameManager.Instance.pauseMenu);
				}
				
			}else{
				// With too few coins, the matching item from the "singleuse" set goes to
				// SuggestBuyProduct, with OnResult as the callback. If no item matches, nothing
				// opens here.
				foreach(Item item in singleUseItemSet.items){
					if((item is Item_Consumable) && item.name == "Booster_CoinMagnet_1"){
						SuggestBuyProduct.Instance.CheckShowBuyDialogue(item, null, OnResult);
						break;
					}
				}
			}
		}else{
			if(consumable.name == "Booster_SuperBlueBoost"){
				// Same flow as the magnet, at 2500 coins for 5 uses.
				if(GameState.GetCurrencyCount(Currency.Coin)>=2500){
					consumable.CurrentCount += 5;
					DialogueBuyProp.Instance.undateNum(consumable.CurrentCount);
					GameState.IncrementCurrencyCount(Currency.Coin, -2500);
					
					if(SkiGameManager.Instance.Paused){
						SkiGameManager.Instance.Paused = false;
						if(GameState.GetString("NowMusicEnbale").Equals("true")){
							SoundManager.Instance.MusicEnabled = true;
						}else{
							SoundManager.Instance.MusicEnabled = false;
						}
						if(GameState.GetString("NowSFXEnabled").Equals("true")){
							SoundManager.Instance.SFXEnabled = true;
						}else{
							SoundManager.Instance.SFXEnabled = false;
						}
						
						menuManager.PopTo(SkiGameManager.Instance.pauseMenu);
					}
				}else{
					foreach(Item item in singleUseItemSet.items){
						if((item is Item_Consumable) && item.name == "Booster_SuperBlueBoost_1"){
							SuggestBuyProduct.Instance.CheckShowBuyDialogue(item, null, OnResult);
							break;
						}
					}
				}
			}
		}
		
		// Refreshes the label on every path, including when nothing was bought.
		UpdateCountText();
	}
	
	/// <summary>
	/// ok is ignored: any result only undoes the pause, and does so only if the game is still
	/// paused.
	/// </summary>
	public void OnResult(bool ok){
		MenuManager menuManager = MenuManager.Instance;
		
		if(SkiGameManager.Instance.Paused){
			SkiGameManager.Instance.Paused = false;
			if(GameState.GetString("NowMusicEnbale").Equals("true")){
				SoundManager.Instance.MusicEnabled = true;
			}else{
				SoundManager.Instance.MusicEnabled = false;
			}
			if(GameState.GetString("NowSFXEnabled").Equals("true")){
				SoundManager.Instance.SFXEnabled = true;
			}else{
				SoundManager.Instance.SFXEnabled = false;
			}
			
			menuManager.PopTo(SkiGameManager.Instance.pauseMenu);
		}

	}
	
	public void resumeGame(){
		MenuManager menuManager = MenuManager.Instance;
		// Pops the buy dialogue first, then restores the game as OnResult does.
		menuManager.PopDialogue();	
		if(SkiGameManager.Instance.Paused){
			SkiGameManager.Instance.Paused = false;
			if(GameState.GetString("NowMusicEnbale").Equals("true")){
				SoundManager.Instance.MusicEnabled = true;
			}else{
				SoundManager.Instance.MusicEnabled = false;
			}
			if(GameState.GetString("NowSFXEnabled").Equals("true")){
				SoundManager.Instance.SFXEnabled = true;
			}else{
				SoundManager.Instance.SFXEnabled = false;
			}
			
			menuManager.PopTo(SkiGameManager.Instance.pauseMenu);
		}
	}

	void UpdateCountText()
	{
		// countText is optional; without it the count is simply not shown.
		if(countText)
		{
			countText.text = consumable.CurrentCount.ToString();
		}
	}
}
