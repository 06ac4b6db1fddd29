/*
 * Base class for screens driven by MenuManager. The static Transition method moves from one menu
 * to another: it closes the old menu and hides its child transitions, shows the new menu's child
 * transitions, and swaps only the external transitions the two menus do not share. It then
 * activates the new object, calls its OnOpen and reports the longest tween duration. OnOpen and
 * OnClose are a pair: OnOpen snapshots the set-auto transitions, forces them shown and may pause
 * the game, and OnClose restores them and unpauses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Menu : MonoBehaviour 
{
    public delegate void OnOpenHandler();
    public delegate void OnCloseHandler();

    /// <summary>
    /// When true, Start leaves the object active instead of deactivating it.
    /// </summary>
    [SerializeField] private bool m_instantiatedOnDemand = false;
    public bool InstantiatedOnDemand 
    {
        get { return m_instantiatedOnDemand; }
    }

    [SerializeField] private Transition[] m_externalTransitions;

    /// <summary>
    /// Forced to auto-show while the menu is open; their previous auto states are saved in
    /// m_externalAutoState.
    /// </summary>
    [SerializeField] private Transition[] m_externalSetAutoTransitions;

    /// <summary>
    /// Exists only between OnOpen and OnClose; OnClose indexes it, so every OnClose must follow an
    /// OnOpen.
    /// </summary>
    private bool[] m_externalAutoState;

    /// <summary>
    /// Filled in Awake from active children only, since GetComponentsInChildren skips inactive ones
    /// by default.
    /// </summary>
    private Transition[] m_localTransitions;

    private float m_menuOpenTime = 0f;

    // Sounds Stuff
    [SerializeField] private Sound[] audioClips;
    
    private bool m_isOpen = false;

    [SerializeField] 
    private bool m_pauseOnOpen = false;
    
    [SerializeField] 
    private bool m_deactivateOnHide = true;

    public Menu.OnOpenHandler OnOpenEvent { get; set; }
    public Menu.OnCloseHandler OnCloseEvent { get; set; }
    
    public bool Open { get { return m_isOpen; } }

    public virtual void OnOpen()
    {
        m_menuOpenTime = Time.time;

        if (audioClips.Length > 0)
        {
            SoundManager.Instance.PlayRandomSound(audioClips);
        }

        m_externalAutoState = new bool[m_externalSetAutoTransitions.Length];
        for (int i = 0; i < m_externalSetAutoTransitions.Length; ++i)
        {
            m_externalAutoState[i] = m_externalSetAutoTransitions[i].AutoShow;
            m_externalSetAutoTransitions[i].SetAutoShow();
        }

        if (m_pauseOnOpen)
            SkiGameManager.Instance.Paused = true;
        
        // The event fires before m_isOpen is set, so a handler still reads Open as false.
        if (OnOpenEvent != null)
            OnOpenEvent();

        m_isOpen = true;
    }

    public virtual void OnClose()
    {
        m_menuOpenTime = 0f;

        for (int i = 0; i < m_externalSetAutoTransitions.Length; ++i)
        {
            if (m_externalAutoState[i])
                m_externalSetAutoTransitions[i].SetAutoShow();
            else
                m_externalSetAutoTransitions[i].SetAutoHide();
        }

        m_externalAutoState = null;

        if (m_pauseOnOpen)
            SkiGameManager.Instance.Paused = false;

        // The event fires before m_isOpen is cleared, so a handler still reads Open as true.
        if (OnCloseEvent != null)
            OnCloseEvent();

        m_isOpen = false;
    }
    
    public virtual bool OnBack()
    {
        MenuManager menuManager = MenuManager.Instance;
        if (menuManager)
        {
            // Returns MenuManager's pop result; without a manager nothing pops and false is
            // returned.
            return menuManager.PopMenu();
        }
        else
        {
            return false;
        }
    }

    void OnApplicationPause( bool pause )
    {
    }

    void OnApplicationQuit()
    {
    }

    public virtual void Awake()
    {
        m_localTransitions = GetComponentsInChildren<Transition>();
    }

    protected virtual void Start()
    {
        if (m_deactivateOnHide && !m_instantiatedOnDemand)
            gameObject.SetActive(false);
    }

    // Called from Transition after it's animation has finished
    public void SetAnimatingFinished(bool hide)
    {
        // Only a hide animation deactivates the object, and only when m_deactivateOnHide is set.
        if (m_deactivateOnHide && hide)
            gameObject.SetActive(false);
    }

    // Static Methods

    public static void Transition(Menu from, Menu to, out float maxTweenTime)
    {
        // The old menu's OnClose runs before any hide animation starts.
        maxTweenTime = 0f;

        if (from != null)
            from.OnClose();

        if (from != null && from.m_localTransitions != null)
        {
            foreach (var transition in from.m_localTransitions)
                {
                    float menuDuration = transition.SetMenuHide();
                    maxTweenTime = Mathf.Max(menuDuration, maxTweenTime);
                }
        }

        if (to != null && to.m_localTransitions != null)
        {
            foreach (var transition in to.m_localTransitions)
                {
                    float menuDuration = transition.SetMenuShow();
                    maxTweenTime = Mathf.Max(menuDuration, maxTweenTime);
                }
        }

        if (to != null)
        {
            // External transitions listed by both menus fall in neither difference, so they are
            // not re-animated. Example: from lists A and B, to lists B and C; C is shown, A is
            // hidden and B is left alone. maxTweenTime ends as the largest duration returned, e.g.
            // 0.5 when the hides return 0.3 and the shows return 0.5.
            IEnumerable<Transition> showTransitions = (from == null)
                ? to.m_externalTransitions
                : to.m_externalTransitions.Except(from.m_externalTransitions);
            foreach (var transition in showTransitions)
            {
                float menuDuration = transition.SetMenuShow();
                maxTweenTime = Mathf.Max(menuDuration, maxTweenTime);
            }
        }

        if (from != null)
        {
            IEnumerable<Transition> hideTransitions = (to == null)
                ? from.m_externalTransitions
                : from.m_externalTransitions.Except(to.m_externalTransitions);
            foreach (var transition in hideTransitions)
            {
                float menuDuration = transition.SetMenuHide();
                maxTweenTime = Mathf.Max(menuDuration, maxTweenTime);
            }
        }

        if (to != null)
        {
            // The show animations above were started while the object may still be inactive; it is
            // activated here, just before OnOpen.
            if (to.m_deactivateOnHide)
                to.gameObject.SetActive(true);

            to.OnOpen();
        }
    }
}
