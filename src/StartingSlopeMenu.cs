/*
 * Lets the player pick a slope: the selected slope sits on majorButton and each other slope takes
 * a side button placed by a fixed layout for that slope count. Tapping an unlocked slope selects
 * it, and the buttons are then laid out again. Tapping a locked slope whose required item is
 * locked offers a route to the shop. The back handler can restart to the title screen, depending
 * on a saved flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class StartingSlopeMenu : Menu
{
	[SerializeField] private ShopMenu shopMenu;

	[SerializeField] private int itemsPerRow = 3;
	[SerializeField] private Transform slopeSelectionButtons;
	[SerializeField] private StartingSlopeButton startingSlopeButtonPrefab;

	[SerializeField] private Vector3 offset;
	[SerializeField] private Vector3 itemOffset;
	[SerializeField] private Vector3 rowOffset;
	[Range(1f, 2f)]
	[SerializeField] private float buttonSize;


	private ItemSet startingSlopes;
	public List<StartingSlopeButton> buttons;
	public StartingSlopeButton majorButton;

	/// <summary>
	/// Local positions for the side buttons, left to right, when two side buttons are shown.
	/// </summary>
	private Vector3[] button2Pos = {
										new Vector3(-380,-650,0),
										new Vector3( 380,-650,0),	
	};

	private Vector3[] button3Pos = {
										new Vector3(-540,-500,0),
										new Vector3( 0,-800,0),
										new Vector3( 540,-500,0),
	};

	private Vector3[] button4Pos = {
										new Vector3(-540,-500,0),
										new Vector3(-220,-800,0),
										new Vector3( 220,-800,0),
										new Vector3( 540,-500,0),
	};



	public override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		// One slope always goes on majorButton, so only the first Length-1 buttons are wired; for
		// example, with 4 slopes buttons 0 to 2 stay active and the rest are hidden.
		for (int i = 0; i < buttons.Count; i++)
        {
			if(i<ItemManager.Instance.GetItemSet("slope").items.Length-1)
				buttons[i].OnItemSelected = OnItemSelected;
			else
				buttons[i].gameObject.SetActive(false);
        }
		Debug.Log("  Length  "+  ItemManager.Instance.GetItemSet("slope").items.Length);
        
		UpdateButtons();
	}


	private void UpdateButtons(){
		startingSlopes = ItemManager.Instance.GetItemSet("slope");

		int num = 0;

		// 3 slopes use button2Pos, 4 use button3Pos and 5 use button4Pos; any other count keeps
		// this new array of Length-1 zero vectors.
		Vector3[] buttonPos = new Vector3[startingSlopes.items.Length-1];
		switch(startingSlopes.items.Length)
		{
			case(3):
				buttonPos = button2Pos;
				break;
			case(4):
				buttonPos = button3Pos;
				break;
			case(5):
				buttonPos = button4Pos;
				break;
		}

		// Non-current slopes fill the buttons in set order. With slopes A, B, C, D and C current,
		// buttons 0 to 2 get A, B and D, and majorButton gets C.
		for(int i = 0; i < startingSlopes.items.Length;i++){
			if(startingSlopes.items[i]!=startingSlopes.CurrentItem){
				buttons[num].StartingSlope = startingSlopes.items[i] as Slope;
				buttons[num].transform.localPosition = buttonPos[num];
				num++;
			}else{
				majorButton.StartingSlope = startingSlopes.items[i] as Slope;
			}
		}
	}

	private void OnItemSelected (Item item)
	{
		MenuManager menuManager = MenuManager.Instance;
		ItemManager itemManager = ItemManager.Instance;
		Locale locale = LocaleManager.Instance.locale;
		MainMenu mainMenu = MainMenu.Instance;
		SoundManager soundManager = SoundManager.Instance;
		Slope slope = (Slope)item;

		if (!menuManager || !itemManager || !shopMenu || !mainMenu || !slope) 
		{
			return;
		}
		
		if (item.Unlocked)
		{
			// Selecting changes which slope is current, so UpdateButtons reassigns and moves every
			// button before each one redraws.
			itemManager.GetItemSet("slope").SelectItem(item);
			if (soundManager != null)
			{
				soundManager.PlaySound(item.selectSound);
			}
			UpdateButtons();
			for(int i= 0; i<buttons.Count;i++){
				buttons[i].Refresh();
			}
		}
		else
		{
			// Only a required item that is set and still locked leads to the dependency dialogue.
			if(item.requiredItem && !item.requiredItem.Unlocked)
			{
				Dialogue dialogue = TransformUtils.Instantiate(
					menuManager.DefaultTwoButtonDialogue, menuManager.DialogueRoot, TransformUtils.LocalSpaceMode.Ignore
				);
				dialogue.transform.localScale = Vector3.one;
				dialogue.name = "StartingSlopeLockedDependency";
				dialogue.Setup(
					string.Format(locale.Localise("GUI_ITEM_LOCKED"), locale.Localise(item.displayName)),
					string.Format(locale.Localise("GUI_ITEM_LOCKED_DEPENDENCY_DESC"), locale.Localise(item.requiredItem.displayName), locale.Localise(item.displayName)),
					locale.Localise("GUI_GO"),
					() => {
						menuManager.PopDialogue();
						menuManager.Push(shopMenu);
						shopMenu.PushItem(item.requiredItem, true);
					},
					locale.Localise("GUI_CANCEL"),
					() => {
						menuManager.PopDialogue();
					},
						item.IconTextureNameSmall
				);

				if (!menuManager.Push(dialogue)) 
				{
					GameObject.Destroy(dialogue.gameObject);
				}

			}
			else
			{
                // A locked slope whose dependency is met only acts on the first-click map gift:
                // the flag is cleared, ShouldBackToMainMenu is saved as "false", and the slope
                // goes to the finish shop's PushMenu as a map purchase.
                if (MainMenu.m_isFirstClickMapGift)
                {
                    MainMenu.m_isFirstClickMapGift = false;
                    GameState.SetString("ShouldBackToMainMenu", "false");
                    GameState.Save();
                    PushMenu pushMenu = SkiGameManager.Instance.finishShopMenu as PushMenu;
                    pushMenu.m_pushType = PushType.buyMap;
                    pushMenu.SetPushMenu(item);
                }
			}
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// Runs the layout again on each open, since the selection may have changed elsewhere.
		UpdateButtons();
        foreach (StartingSlopeButton slopeButton in buttons)
        {
            slopeButton.Refresh();
        }
        MainMenu.Instance.RefreshIcons();
		DailyHintManager.Instance.FinishShowPosition(DailyHint.DailyHintPosition.DailyHint_Slope);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;

		float size = 0.1f;
		Vector3 position = slopeSelectionButtons.position;

		Gizmos.DrawLine(position + Vector3.down * size, position + Vector3.up * size);
		Gizmos.DrawLine(position + Vector3.left * size, position + Vector3.right * size);

	}

	public override bool OnBack ()
	{
		// The "true" flag sends the player to the title screen instead of the previous menu. The
		// flag is cleared and saved first, so this happens only once.
		if (GameState.GetString("ShouldBackToMainMenu").Equals("true"))
		{
			GameState.SetString("ShouldBackToMainMenu", "false");
			GameState.Save();
			MenuManager.Instance.GetMainMenu().state = MainMenu.State.Default;
			SkiGameManager.Instance.Restart(SkiGameManager.RestartMode.Title);
			return true;
		}

		MainMenu.Instance.state = MainMenu.State.Default ;
		return base.OnBack();
	}
}
