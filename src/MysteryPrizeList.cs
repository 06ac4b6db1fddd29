/*
 * Fills in and animates a prize list for a mystery container. Show starts the Transition's show
 * and builds the content, and Hide starts its hide and unloads the jackpot texture's material.
 * Content is built per rarity from GetItems: the jackpot rarity fills the title, texture and
 * description, and other rarities set how many prize groups stay active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MysteryPrizeList : MonoBehaviour {

	public Transition transition;

	public MysteryPrizeGroup prizeGroupPrefab;
	public UILabel jackpotTitle;
	public UITexture jackpotTexture;
	public UILabel jackpotDescription;
	public Transform prizeGroupNode;
	public float prizeGroupSpacing;

	public List<MysteryPrizeGroup> m_prizeGroups = new List<MysteryPrizeGroup>();

	private bool m_isShowing = false;
	public bool IsShowing {
		get { return m_isShowing; }
	}
	public void Show(MysteryContainer container) {
		m_isShowing = true;

		transition.SetAutoShow();
		CreatePrizeGroups(container);
	}
	public void Hide() {
		m_isShowing = false;

		transition.SetAutoHide();

		AssetManager.UnloadTexture(jackpotTexture.material);
	}

	private void CreatePrizeGroups(MysteryContainer container) {
		// Rarities are walked in reverse declaration order, and j is the position in that reversed
		// list.
		List<object> rarities = System.Enum.GetValues(typeof(MysteryItem.Rarity)).Cast<object>().Reverse().ToList();

		for (int j = 0; j < rarities.Count; j++)
		{
			MysteryItem.Rarity rarity = (MysteryItem.Rarity)rarities[j];
			List<MysteryItem> items = GetItems(container, rarity);

			if (items.Count > 0) {

				//prizes
				if (rarity != MysteryItem.Rarity.Jackpot) {
					// Groups with an index below j are switched on and the rest off; each later
					// rarity with items redoes this, so if the last one has j = 2, only groups 0
					// and 1 stay on.
					for (int i = 0; i < m_prizeGroups.Count; i++) {
						if (i < j) {
							m_prizeGroups[i].gameObject.SetActive(true);
						} else {
							m_prizeGroups[i].gameObject.SetActive(false);
						}
					}
				}
				//jackpot
				else {

					Locale loc = LocaleManager.Instance.locale;
					// Only the first jackpot item is shown.
					MysteryItem item = items[0];
					jackpotTexture.mainTexture = AssetManager.LoadAsset<Texture>(item.item.iconTextureName);

					jackpotTitle.text = loc.GetLocalisedString(item.item.displayName);
					jackpotDescription.text = loc.GetLocalisedString(item.item.description);
				}
			}
		}
	}

	public List<MysteryItem> GetItems(MysteryContainer container, MysteryItem.Rarity rarity) {
		List<MysteryItem> items = new List<MysteryItem>();
		foreach (var item in container.items) {
			if (item.rarity == rarity) {
				// Items from a nested container are gathered recursively by the same rarity and
				// added without the icon name check.
				if (item.item is Item_MysteryContainer) {
					MysteryContainer nestedContainer = (item.item as Item_MysteryContainer).mysteryContainer;
					List<MysteryItem> nestedItems = GetItems(nestedContainer, rarity);
					items.AddRange(nestedItems);
				}
				else if (!items.Any(i => { return i.item.iconTextureName == item.item.iconTextureName; } )) {
					// A direct item is kept only if no item already in the list has the same icon
					// texture name.
					items.Add(item);
				}
			}
		}
		return items;
	}
}
