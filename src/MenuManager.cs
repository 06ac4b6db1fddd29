/*
 * Keeps two independent stacks, one for full-screen menus and one for dialogues. Each is a
 * MenuStack that tracks its top entry, the menus moving in and out, and a timer for the transition
 * in progress. A stack refuses operations while its timer runs, and the menu-stack calls are also
 * refused whenever a dialogue is open. Update ticks both timers, adds open time to the top
 * dialogue or else the top menu, and routes Escape to that same screen's OnBack. Start picks the
 * first screen one frame after startup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts.UI.Guide;

public class MenuManager : MonoBehaviour
{
	[SerializeField]
	private TutorialMenu m_tutorialMenu;
	[SerializeField]
	private Menu m_initialMenu;
	[SerializeField]
	private Dialogue m_defaultBlockingDialogue;
	[SerializeField]
	private Dialogue m_defaultOneButtonDialogue;
	[SerializeField]
	private Dialogue m_defaultTwoButtonDialogue;
	[SerializeField]
	private Dialogue m_defaultThreeButtonDialogue;
	[SerializeField]
	private Dialogue m_defaultMapPushButtonDialogue;
	[SerializeField]
	private Dialogue m_defaultBuyPropButtonDialogue;
	[SerializeField]
	private Dialogue m_googlePlayLoginDialogue;
	[SerializeField]
	private Dialogue m_defaultFirstBuyDialogue;
	[SerializeField]
	private Dialogue m_defaultTwoPushDialogue;
	[SerializeField]
	private Dialogue m_qiandaoDialogue;
	[SerializeField]
	private Dialogue m_updateDialog;
	[SerializeField]
	private Transform m_dialogueRoot;
	[SerializeField]
	private PanelAlphaFlash m_flashTransition;
	[SerializeField]
	private Transition m_menuBlockerTransition;
	
	private static MenuManager m_instance;

	private MenuStack m_menuStack = new MenuStack();
	private MenuStack m_dialogueStack = new MenuStack();
	
	public static MenuManager Instance { get { return m_instance; } }
	
	public Dialogue DefaultBlockingDialogue { get { return m_defaultBlockingDialogue; } }
	public Dialogue DefaultTwoButtonDialogue { get { return m_defaultTwoButtonDialogue; } }
	public Dialogue DefaultTwoWithPicButtonDialogue{get {return m_defaultTwoPushDialogue;}}
	public Dialogue DefaultThreeButtonDialogue { get { return m_defaultThreeButtonDialogue; } }
	public Dialogue DefaultMapPushButtonDialogue { get { return m_defaultMapPushButtonDialogue; } }
	public Dialogue DefaultBuyPropButtonDialogue { get { return m_defaultBuyPropButtonDialogue; } }
	public Dialogue DefaultFirstBuyDialogue { get { return m_defaultFirstBuyDialogue; } }
	public Dialogue DefaultOneButtonDialogue { get { return m_defaultOneButtonDialogue; } }
	public Dialogue qiandao{ get{ return m_qiandaoDialogue;}}
	public Dialogue GooglePlayLoginDialogue { get { return m_googlePlayLoginDialogue; } }
	public Dialogue UpdateDialog{ get{return m_updateDialog;}}
	public Transform DialogueRoot { get { return m_dialogueRoot; } }
	
	/// <summary>
	/// True while either stack's transition timer is above zero.
	/// </summary>
	public bool IsBlocked { get { return m_menuStack.IsBlocked || m_dialogueStack.IsBlocked; } }
	
	[Serializable]
	private class MenuStack
	{
		/// <summary>
		/// Seconds left in the current transition, set by Menu.Transition through its out
		/// parameter.
		/// </summary>
		public float m_transitionTimer = 0f;
		/// <summary>
		/// Seconds the top entry has been open. It is sent rounded in the Close event and reset to
		/// zero when a menu transitions out.
		/// </summary>
		public float m_menuOpenTime = 0f;
		public Menu m_transitionInMenu = null;
		public Menu m_transitionOutMenu = null;
		public string m_stackName;
		
		public List<Menu> m_stack = new List<Menu>();
		
		public bool IsBlocked
		{
			get
			{
				return m_transitionTimer > 0f;
			}
		}
		
		public void Update(float delta)
		{
			if (m_transitionTimer > 0f)
			{
				m_transitionTimer -= delta;
				
				if (m_transitionTimer <= 0f)
				{
					SetTransitionFinished();
				}
			}
		}
		
		/// <summary>
		/// Runs when the timer reaches zero, or at once when Menu.Transition reports a zero
		/// duration. The incoming menu is told false and the outgoing menu true; an outgoing menu
		/// created on demand is destroyed only here, after its exit transition.
		/// </summary>
		public void SetTransitionFinished()
		{
			if (m_transitionInMenu)
			{
				m_transitionInMenu.SetAnimatingFinished(false);
				
				AnalyticsManager.Instance.SendEvent("Open", 0, (char)LevelManager.Instance.CurrentLevel, "Screens", m_stackName, m_transitionInMenu.name);
			}
			if (m_transitionOutMenu)
			{
				m_transitionOutMenu.SetAnimatingFinished(true);
				
				if (m_transitionOutMenu.InstantiatedOnDemand)
				{
					UnityEngine.Object.Destroy(m_transitionOutMenu.gameObject);
				}
				
				AnalyticsManager.Instance.SendEvent("Close", Mathf.RoundToInt(m_menuOpenTime), (char)LevelManager.Instance.CurrentLevel, "Screens", m_stackName, m_transitionOutMenu.name);
				
				m_menuOpenTime = 0f;
				m_transitionOutMenu = null;
			}
		}
		
		public Menu CurrentMenu()
		{
			// Returns null on an empty stack, so a transition may have a null end.
			return m_stack.Count == 0 ? null : m_stack[m_stack.Count - 1];
		}
		
		/// <summary>
		/// Removing the last entry leaves newMenu null, and the transition then runs from the old
		/// menu to null.
		/// </summary>
		public bool Pop()
		{
			if (!IsBlocked)
			{
				if (m_stack.Count > 0)
				{
					Menu lastMenu = CurrentMenu();
					
					m_stack.RemoveAt(m_stack.Count - 1);
					
					Menu newMenu = CurrentMenu();
					
					m_transitionOutMenu = lastMenu;
					m_transitionInMenu = newMenu;
					
					Menu.Transition(lastMenu, newMenu, out m_transitionTimer);
					
					if (m_transitionTimer == 0f)
					{
						SetTransitionFinished();
					}
					
					return true;
				}
			}
			
			return false;
		}
		
		public bool PopAndPush(Menu push)
		{
			// Refused when push is already in the stack. On an empty stack it simply pushes.
			if (!IsBlocked && !m_stack.Contains(push))
			{
				Menu lastMenu = CurrentMenu();
				
				if (m_stack.Count > 0)
				{
					m_stack.RemoveAt(m_stack.Count - 1);
				}
				
				m_transitionOutMenu = lastMenu;
				m_transitionInMenu = push;
				
				Menu.Transition(lastMenu, push, out m_transitionTimer);
				
				m_stack.Add(push);
				
				if (m_transitionTimer == 0f)
				{
					SetTransitionFinished();
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Pops down to popTo but keeps it. With stack [A,B,C], popTo A and push D, B is destroyed
		/// if created on demand, the stack becomes [A,D], and the transition runs from C to D.
		/// </summary>
		public bool PopToAndPush(Menu popTo, Menu push)	
		{
			if (!IsBlocked && m_stack.Count > 0 && m_stack.Contains(popTo) && !m_stack.Contains(push))
			{
				Menu lastMenu = CurrentMenu();
				
				while (CurrentMenu() != popTo)
				{
					// The top menu is skipped here because SetTransitionFinished destroys it after
					// its exit transition.
					if (m_stack[m_stack.Count - 1].InstantiatedOnDemand && m_stack[m_stack.Count - 1] != lastMenu)
					{
						UnityEngine.Object.Destroy(m_stack[m_stack.Count - 1].gameObject);
					}
					
					m_stack.RemoveAt(m_stack.Count - 1);
				}
				
				m_transitionOutMenu = lastMenu;
				m_transitionInMenu = push;
				
				Menu.Transition(lastMenu, push, out m_transitionTimer);
				
				m_stack.Add(push);
				
				if (m_transitionTimer == 0f)
				{
					SetTransitionFinished();
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Intermediate menus are removed, and destroyed if created on demand, without any
		/// transition; only the top menu animates out.
		/// </summary>
		public bool PopTo(Menu menu)
		{
			if (!IsBlocked && m_stack.Count > 0 && m_stack.Contains(menu))
			{
				// When menu is already on top, this returns true and does nothing.
				if (CurrentMenu() != menu)
				{
					Menu lastMenu = CurrentMenu();
					
					m_stack.RemoveAt(m_stack.Count - 1);
					
					Menu newMenu = CurrentMenu();
					
					while (newMenu != menu)
					{
						if (m_stack[m_stack.Count - 1].InstantiatedOnDemand)
						{
							UnityEngine.Object.Destroy(m_stack[m_stack.Count - 1].gameObject);
						}
						
						m_stack.RemoveAt(m_stack.Count - 1);
						newMenu = CurrentMenu();
					}
					
					m_transitionOutMenu = lastMenu;
					m_transitionInMenu = newMenu;
					
					Menu.Transition(lastMenu, newMenu, out m_transitionTimer);
					
					if (m_transitionTimer == 0f)
					{
						SetTransitionFinished();
					}
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Compares only with the top entry. Pushing the current top returns true with no change,
		/// while a menu deeper in the stack can be pushed again.
		/// </summary>
		public bool Push(Menu menu)
		{
			if (!IsBlocked)
			{
				if (menu != CurrentMenu())
				{
					m_transitionOutMenu = CurrentMenu();
					m_transitionInMenu = menu;
					
					Menu.Transition(CurrentMenu(), menu, out m_transitionTimer);
					
					m_stack.Add(menu);
					
					if (m_transitionTimer == 0f)
					{
						SetTransitionFinished();
					}
				}
				
				return true;
			}
			
			return false;
		}
		
		public bool StackContains(Menu menu)
		{
			return m_stack.Contains(menu);
		}
		
		/// <summary>
		/// No transition runs. The index is clamped, so an index of 10 on a 3-entry stack appends
		/// the menu as the new top.
		/// </summary>
		public void Inject(Menu menu, int index)
		{
			m_stack.Insert(Mathf.Clamp(index, 0, m_stack.Count), menu);
		}
	}
	
	private void Awake()
	{
		// Set in Awake so other objects can use Instance from their own Start.
		m_instance = this;
		
		m_menuStack.m_stackName = "Menu";
		m_dialogueStack.m_stackName = "Dialogue";
		
		// The flash plays each time the slope event fires.
		Slope.OnSlopeEnabled += FlashTransition;
	}
	
	/// <summary>
	/// Waits one frame before the first push. The tutorial comes first when it has not been seen;
	/// otherwise the initial menu is pushed unless the PushMenu path below shows the first screen.
	/// </summary>
	private IEnumerator Start()
	{
		MeiRiLingQuManager.getInstance().NeedHideMeriLingQuButton();
		if (m_tutorialMenu != null && !m_tutorialMenu.Seen)
		{
			yield return null;
			
			Push(m_tutorialMenu);
		}
		else if (m_initialMenu != null)
		{
			yield return null;
			
			// Set whenever ShowBeforeMainMenu is true, whichever branch runs, so the initial menu
			// is not pushed as well.
			bool isShowPush = false;
			if(SkiGameManager.Instance.finishShopMenu &&SkiGameManager.Instance.finishShopMenu is PushMenu){
				PushMenu menuPush = (PushMenu)SkiGameManager.Instance.finishShopMenu;
				if(menuPush.ShowBeforeMainMenu){
					if(MeiRiLingQuManager.getInstance().dayFirstLogin()){
						meirilingqubutton.click0();
					}else{
						string channel = Normerix1Manager.Instance.GetChannelName();
						if(channel == "telecom3"){
							Instance.Push(Instance.GetMainMenu());
						}else{
							menuPush.m_pushType = PushType.first;
							menuPush.SetPushMenu();
						}
					}
					isShowPush = true;
				}
			}
			
			if(!isShowPush){
				Push(m_initialMenu);
			}
		}
	}
	
	public MainMenu GetMainMenu()
	{
		return m_initialMenu.GetComponent<MainMenu>();
	}
	
	private void Update()
	{
		float delta = RealTime.deltaTime;
		
		m_dialogueStack.Update(delta);
		m_menuStack.Update(delta);
		
		Menu dialog = m_dialogueStack.CurrentMenu();
		if (dialog != null)
		{
			// Only the visible layer accumulates open time: the dialogue when one is open,
			// otherwise the top menu.
			m_dialogueStack.m_menuOpenTime += delta;
		}
		else
		{
			Menu menu = m_menuStack.CurrentMenu();
			if (menu != null)
			{
				m_menuStack.m_menuOpenTime += delta;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored while the guide is active.
			if (GuideManager.Instance.IsActivity) return;
			if (dialog != null)
			{
				dialog.OnBack();
			}
			else
			{
				Menu currentMenu = m_menuStack.CurrentMenu();
				if (currentMenu != null)
				{
					currentMenu.OnBack();
				}
			}
		}
	}
	
	public Menu CurrentMenu()
	{
        return m_menuStack.CurrentMenu();
	}
	
	/// <summary>
	/// These menu-stack wrappers return false while any dialogue is open.
	/// </summary>
	public bool PopMenu()
	{
		return m_dialogueStack.CurrentMenu() == null ? m_menuStack.Pop() : false;
	}
	
	public bool PopToAndPush(Menu popTo, Menu push)
	{
		return m_dialogueStack.CurrentMenu() == null ? m_menuStack.PopToAndPush(popTo, push) : false;
	}
	
	public bool PopTo(Menu menu)
	{
		return m_dialogueStack.CurrentMenu() == null ? m_menuStack.PopTo(menu) : false;
	}
	
	public bool Push(Menu menu)
	{
		return m_dialogueStack.CurrentMenu() == null ? m_menuStack.Push(menu) : false;
	}

	/// <summary>
	/// Returns false when a dialogue is open or there is no menu; otherwise it returns the menu's
	/// own OnBack result.
	/// </summary>
	public bool MenuBack()
	{
		if (m_dialogueStack.CurrentMenu() == null)
		{
			Menu menu = m_menuStack.CurrentMenu();
			if (menu != null)
			{
				return menu.OnBack();
			}
		}
		
		return false;
	}
	
	public bool StackContains(Menu menu)
	{
		return m_menuStack.StackContains(menu);
	}
	
	public Dialogue CurrentDialogue()
	{
		return m_dialogueStack.CurrentMenu() as Dialogue;
	}
	
	public bool PopDialogue()
	{
		bool isEmpty = m_dialogueStack.m_stack.Count == 0;
		
		if (!isEmpty)
		{
			bool popped = m_dialogueStack.Pop();
			bool isStackNowEmpty = m_dialogueStack.m_stack.Count == 0;
			
			if (popped && isStackNowEmpty)
			{
				m_dialogueStack.m_transitionTimer = Mathf.Max(m_dialogueStack.m_transitionTimer);
			}
			
			return popped;
		}
		else
		{
			// An empty dialogue stack counts as a successful pop.
			return true;
		}
	}

	/// <summary>
	/// The dialogue-stack operations do not look at the menu stack.
	/// </summary>
	public bool PopAndPush(Dialogue push)
	{
		return m_dialogueStack.PopAndPush(push);
	}

	public bool PopAndPush(Menu push)
	{
		return m_menuStack.PopAndPush(push);
	}
	
	public bool PopToAndPush(Dialogue popTo, Dialogue push)
	{
		return m_dialogueStack.PopToAndPush(popTo, push);
	}
	
	public bool PopTo(Dialogue dialogue)
	{
		return m_dialogueStack.PopTo(dialogue);
	}
	
	public bool Push(Dialogue dialogue)
	{
		bool isEmpty = m_dialogueStack.m_stack.Count == 0;
		
		bool pushed = m_dialogueStack.Push(dialogue);
		
		if (isEmpty && pushed)
		{
			m_dialogueStack.m_transitionTimer = Mathf.Max(m_dialogueStack.m_transitionTimer);
		}
		
		return pushed;
	}

	public void InjectMenu(Menu menu, int index)
	{
		m_menuStack.Inject(menu, index);
	}

	/// <summary>
	/// Retries a dialogue PopAndPush once neither stack is blocked, instead of failing immediately
	/// as the direct call does.
	/// </summary>
	public void EnsurePopAndPushDialogue(Dialogue dialogue)
	{
		StartCoroutine(DoEnsurePopAndPushDialogue(dialogue));
	}
	IEnumerator DoEnsurePopAndPushDialogue(Dialogue dialogue)
	{
		while (IsBlocked)
		{
			yield return null;
		}
		
		// The result is ignored; the call still fails if the dialogue is already on the stack.
		PopAndPush(dialogue);
	}

	/// <summary>
	/// Flashes in the highlight colour of the slope item that is currently selected.
	/// </summary>
	public void FlashTransition() 
	{ 
		Slope lastSlope = ItemManager.Instance.GetItemSet("slope").CurrentItem as Slope;
		m_flashTransition.Show(lastSlope.highlightColor);
	}
}
