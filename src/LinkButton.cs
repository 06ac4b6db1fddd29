using UnityEngine;
using System.Linq;

public class LinkButton : MonoBehaviour 
{
	[System.Serializable]
	protected class StoreLink
	{
		public StoreUtil.Store store;
		public string link;

		public string appStoreProductID;    // only for appstore crossbuy
	}

	[SerializeField]
	private StoreLink[] m_storeLinks;

	public static LinkButton Instance { get; private set; }

	void Start()
	{
		// The last button to start becomes Instance.
		Instance = this;

		// A button named exactly RateThisGame hides itself.
		if(gameObject.name.Equals("RateThisGame"))
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		StoreLink storeLink = GetStoreLink();

		// A missing link or an empty URL does nothing, and no analytics event is sent.
		if( storeLink != null && !string.IsNullOrEmpty(storeLink.link) )
		{
			// The current level is cast to char for the event.
			AnalyticsManager.Instance.SendEvent(gameObject.name, 1, (char)LevelManager.Instance.CurrentLevel, "Screens", "Button", "Click_Link");

			Application.OpenURL(storeLink.link);
        }
	}

	protected StoreLink GetStoreLink()
	{
		// Lookup order is the current store, then DEFAULT, then the first entry. The result is
		// null only for an empty array. SingleOrDefault throws if one store appears twice.
		StoreUtil.Store currentStore = StoreUtil.Get();

		// use store specific link
		StoreLink storeLink = m_storeLinks.Where(link => link.store == currentStore).SingleOrDefault();
		
		// no store specific link, so use default if it exists
		if(storeLink == null)
		{
			storeLink = m_storeLinks.Where(link => link.store == StoreUtil.Store.DEFAULT).SingleOrDefault();	
		}
		
		// no default link, so use first link found
		if(storeLink == null && m_storeLinks.Length > 0)
		{
			storeLink = m_storeLinks[0];
		}

		return storeLink;
	}
}
