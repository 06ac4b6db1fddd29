using UnityEngine;

public class MiniShopItem : ShopItem {
	/// <summary>
	/// Null when no menu has been assigned or the assigned menu is not a MiniShopMenu.
	/// </summary>
	public MiniShopMenu MiniShopMenu {
		get {
			if (m_shopMenu) {
				return m_shopMenu as MiniShopMenu;
			} else {
				return null;
			}
		}
	}

	public override Item Item
	{
		get
		{
			return base.Item;
		}
		set
		{
			base.Item = value;

			Item_CurrencyPack currencyItem = value as Item_CurrencyPack;
			if (currencyItem)
			{
				m_description.enabled = true;

				var loc = LocaleManager.Instance.locale;
				var amountText = string.Format(
					loc.GetLocalisedString("CURRENCY_FORMAT"),
					currencyItem.Amount.ToString(),
					loc.GetLocalisedString(CurrencyHelper.GetLanguageKey(currencyItem.CurrencyPackCurrency, currencyItem.Amount))
				);
				// Shows the amount and the localized currency name in the locale's CURRENCY_FORMAT;
				// the name's key depends on both currency and amount.
				m_description.text = amountText;
			}
			else {
				// Other item types show no description.
				m_description.enabled = false;
			}
		}
	}

	protected override void OnClick ()
	{
		base.OnClick();
		if (this.MiniShopMenu) {
			this.MiniShopMenu.OnItemPressed(this);
		}
	}



	[SerializeField]
	private UILabel m_description;
}
