/*
 * Shows or hides the flap meter, with the player's portrait, while its parent Menu is open.
 * Opening the menu subscribes to mount, dismount, replacement and spawn events. Each event
 * re-checks whether the current Player has an upgrade bar. Closing the menu unsubscribes, hides
 * the meter and unloads the portrait texture.
 */
using UnityEngine;

public class GUIFlapOMeter : MonoBehaviour
{
	[SerializeField] Transition m_flapMeterTransition = null;
	[SerializeField] UITexture m_portrait = null;
	
	void Start ()
	{
		Menu menu = NGUITools.FindInParents<Menu>(gameObject);
		// Without a parent Menu, no handlers are attached and the meter never updates.
		if(menu){
			menu.OnOpenEvent += new Menu.OnOpenHandler(OnMenuOpen);
			menu.OnCloseEvent += new Menu.OnCloseHandler(OnMenuClose);
		}
	}
	
	void OnMenuOpen()
	{
		Player.OnPlayerMount += OnMount;
		Player.OnPlayerDismount += OnDismount;
		PlayerManager.OnPlayerReplaced += OnPlayerReplaced;
		SkiGameManager.Instance.OnPlayerSpawn += OnPlayerSpawn;
		
		m_flapMeterTransition.SetMenuShow();
		UpdateShowingState();
	}
	
	void OnMenuClose()
	{
		Player.OnPlayerMount -= OnMount;
		Player.OnPlayerDismount -= OnDismount;
		PlayerManager.OnPlayerReplaced -= OnPlayerReplaced;
		SkiGameManager.Instance.OnPlayerSpawn -= OnPlayerSpawn;

		m_flapMeterTransition.SetMenuHide();
		m_flapMeterTransition.SetAutoHide();
		// Unloads only a loaded texture and clears it, so the next open loads it afresh.
		if(m_portrait.mainTexture != null)
		{
			AssetManager.UnloadTexture(m_portrait.material);
			m_portrait.mainTexture = null;
		}
	}
	
	protected void OnMount (Player previousPlayer, Player mountedPlayer)
	{
		UpdateShowingState();
	}

	void OnDismount (PlayerSkierMounted previousPlayer, Player player)
	{			
		UpdateShowingState();
	}

	void OnPlayerSpawn (Player player)
	{
		UpdateShowingState();
	}

	void OnPlayerReplaced (Player oldPlayer, Player newPlayer)
	{
		UpdateShowingState();
	}
	
	void UpdateShowingState()
	{
		// A missing Player counts as having no upgrade bar. With a bar but an empty iconName, the
		// meter still shows, only without a portrait.
		bool bHasUpgradeBar = Player.Instance? Player.Instance.HasUpgradeBar : false;
		if(bHasUpgradeBar)
		{
			string iconName = Player.Instance.iconName;
			if(string.IsNullOrEmpty(iconName))
				m_portrait.enabled = false;
			else
			{
				m_portrait.mainTexture = AssetManager.LoadAsset<Texture>(Player.Instance.iconName);
				m_portrait.enabled = true;
			}
			m_flapMeterTransition.SetAutoShow();
		}
		else
		{
			m_flapMeterTransition.SetAutoHide();
		}
	}
}
