/*
 * Implements StoreManager over the Android bridge in Normerix1Manager, using a fixed table that
 * maps store product ids to pay ids, display prices and discount text. LoadProductList fills that
 * table and sets billing support from whether an activity is available. The price and can-purchase
 * queries read only the table. A purchase translates the product id to a pay id and hands it to
 * the bridge. Start subscribes to the bridge's result delegates, which translate the pay id back
 * and call the inherited success or failure handlers; this requires Normerix1Manager.Instance,
 * which Normerix1Manager.Awake sets.
 */
using UnityEngine;

using System.Collections.Generic;

using RSG;

public class StoreManager_Normerix : StoreManager
{
	/// <summary>
	/// One table entry: the id passed to the Java purchase call, plus ready-to-show price and
	/// discount strings, which are empty when there is none.
	/// </summary>
	public class Normerix_Item
	{
		public string normerix_id;
		public string normerix_price;
		public string normerix_discount;

		public Normerix_Item()
		{
			normerix_id = string.Empty;
			normerix_price = string.Empty;
			normerix_discount = string.Empty;
		}

		public Normerix_Item( string id , string price , string discount )
		{
			normerix_id = id;
			normerix_price = price;
			normerix_discount = discount;
		}
	}

	/// <summary>
	/// Keyed by store product id and filled only by initProduct.
	/// </summary>
	private Dictionary<string, Normerix_Item> m_products = new Dictionary<string, Normerix_Item>();

	private bool m_billingSupported;

    public override bool IsBillingSupported
    {
        get { return m_billingSupported; }
    }

    public override bool IsRestoreTransactionsSupported
    {
        get { return false; }
	}



	/** LoadProductList ***/
    public override void LoadProductList( string[] productIds )
    {
		// The productIds argument is not used; the product set always comes from initProduct's
		// fixed list.
		m_billingSupported = Normerix1Manager.Instance.IsAndroidAvaible;
		initProduct();
    }

	/** PurchaseProduct ***/
    public override void PurchaseProduct( string productId )
    {
		// For example, the product whose pay id is product_small_coin_pack sends that pay id. An
		// unlisted product logs a warning and sends an empty string.
		Normerix1Manager.Instance.DoNormerix1Purchase( this.GetPayIdWithProduct( productId ) );
    }

	/** GetProductFormattedCost ***/
    public override string GetProductFormattedCost( Item_Product product )
    {
        if ( m_products.ContainsKey( product.ProductId ) )
        {
			Normerix_Item item;
			m_products.TryGetValue( product.ProductId, out item );

			return item.normerix_price;
        }

		// Unlike the slope and item lookups, which return an empty string, an unlisted product
		// shows "Unknown".
		return "Unknown";
    }

	/** CanPurchaseProduct ***/
    public override bool CanPurchaseProduct( Item_Product product )
    {
		if ( m_products.ContainsKey( product.ProductId ) )
		{
			// Gift-one products also need the Java side to report them active, and any exception
			// from that call counts as purchasable.
			if ( product is Item_GiftOne )
			{
				string id = this.GetPayIdWithProduct( product.ProductId );
				return Normerix1Manager.Instance.GetProductActive( id );
			}
			else
			{
				return true;
			}
		}

		return false;
    }

	/** GetSlopeFormattedCost ***/
    public override string GetSlopeFormattedCost( Slope slope )
    {
		if ( m_products.ContainsKey( slope.ProductId ) )
        {
			Normerix_Item item;
			m_products.TryGetValue( slope.ProductId, out item );

			return item.normerix_price;
		}
		return string.Empty;
    }

	/** CanPurchaseSlope ***/
    public override bool CanPurchaseSlope( Slope slope )
    {
        // A slope is purchasable when it is listed in the table; billing support is not checked
        // here.
        return m_products.ContainsKey( slope.ProductId );
    }

	/** GetItemFormattedCost ***/
    public override string GetItemFormattedCost( Item item )
    {
		if ( m_products.ContainsKey( item.ProductId ) )
        {
			Normerix_Item tItem;
			m_products.TryGetValue( item.ProductId, out tItem );

			return tItem.normerix_price;
		}
        return string.Empty;
    }

	/** GetItemFormattedDiscount ***/
    public override string GetItemFormattedDiscount( Item item )
    {
		if ( m_products.ContainsKey( item.ProductId ) )
		{
			Normerix_Item tItem;
			m_products.TryGetValue( item.ProductId, out tItem );

			return tItem.normerix_discount;
		}
        return string.Empty;
    }

	/** CanPurchaseItem ***/
    public override bool CanPurchaseItem( Item item )
    {
		return m_products.ContainsKey( item.ProductId );
    }

	/// <summary>
	/// The three result handlers convert the bridge's pay id back to a product id before calling
	/// the base handlers. A pay id with no match gives an empty product id.
	/// </summary>
	private void OnPurchaseFailed( string payid )
	{
		string productid = GetProductIdWithPayId(payid);
		this.HandlePurchaseItemFailed( productid );
	}

	private void OnPurchaseSuccessful( string payid )
	{
		string productid = GetProductIdWithPayId(payid);
		this.HandlePurchaseItemSucceeded( productid );
	}

	private void OnPurchaseCanceled( string payid )
	{
		string productid = GetProductIdWithPayId(payid);
        // A cancellation is reported to the base class the same way as a failure.
        this.HandlePurchaseItemFailed( productid );
	}

	private void Start()
	{
		// Plain assignment replaces any handlers already set on the shared bridge, so only the
		// most recently started instance receives results.
		Normerix1Manager.Instance.onPurchaseSuccess = new Normerix1Manager.OnPurchaseSuccessEvent(this.OnPurchaseSuccessful);
		Normerix1Manager.Instance.onPurchaseFailed = new Normerix1Manager.OnPurchaseFailedEvent(this.OnPurchaseFailed);
		Normerix1Manager.Instance.onPurchaseCanceled = new Normerix1Manager.OnPurchaseCanceledEvent(this.OnPurchaseCanceled);
	}

	private string  GetProductIdWithPayId(string pay)
	{
		// Searches the table by value. All pay ids in the table are distinct, so at most one key
		// matches.
		foreach (string key in m_products.Keys)  
		{  
			Normerix_Item item;
			m_products.TryGetValue( key, out item );

			if (item.normerix_id == pay)
			{
				return key;
			}
		}
		Debug.LogWarning (" GetProductIdWithPayId  no product,payid:" + pay);
		return string.Empty;
	}

	private string GetPayIdWithProduct(string productId)
	{
		if ( m_products.ContainsKey(productId))
		{
			Normerix_Item item;
			m_products.TryGetValue( productId, out item );

			return item.normerix_id;
		}
		Debug.LogWarning (" GetPayIdWithProduct  no product,productid:" + productId);
		return string.Empty;
	}

	public void initProduct()
	{
		// Clearing first lets initProduct run again without Add throwing on duplicate keys.
		m_products.Clear ();

		// LocaleManager.Instance.locale must already be set, because the discount text comes from
		// it.
		Locale locale = LocaleManager.Instance.locale;


		// string.Format fills any placeholders in this localized text with each discounted entry's
		// number. A text with no placeholder is used unchanged.
		string defDiscount = locale.Localise("GUI_STORE_DISCOUNT");
		

		//CoinDoubler
		Normerix_Item item1 = new Normerix_Item("product_coindoubler","12元",string.Empty);
		// Entries without a discount keep an empty string, which GetItemFormattedDiscount returns
		// as is.
		m_products.Add(  "com.turner.atskisafari.double", item1 );

		//CoinPack1
		Normerix_Item item2 = new Normerix_Item("product_handful_coin_pack","2元",string.Empty);
		m_products.Add(  "com.turner.atskisafari.coin1", item2 );

		//CoinPack3
		Normerix_Item item4 = new Normerix_Item("product_small_coin_pack","4元", string.Format(defDiscount, 8));
		m_products.Add(  "com.turner.atskisafari.coin3", item4 );

		//CoinPack4
		Normerix_Item item5 = new Normerix_Item("product_large_coin_pack","6元", string.Format(defDiscount, 6));
		m_products.Add(  "com.turner.atskisafari.coin4", item5 );

		//CoinPack5
		Normerix_Item item6 = new Normerix_Item("product_carful_coin_pack","12元", string.Format(defDiscount, 5));
		m_products.Add(  "com.turner.atskisafari.coin5", item6 );

		//CoinPack6
		Normerix_Item item7 = new Normerix_Item("product_mega_coin_pack","25元", string.Format(defDiscount, 3.3));
		m_products.Add(  "com.turner.atskisafari.coin6", item7 );

		//GemPack1
		Normerix_Item item8 = new Normerix_Item("product_handful_gem_pack","2元",string.Empty);
		m_products.Add(  "com.turner.atskisafari.gem1", item8 );

		//GemPack2
		Normerix_Item item9 = new Normerix_Item("product_small_gem_pack","4元", string.Format(defDiscount, 8));
		m_products.Add(  "com.turner.atskisafari.gem2", item9 );

		//GemPack3
		Normerix_Item item10 = new Normerix_Item("product_large_gem_pack","6元", string.Format(defDiscount, 6));
		m_products.Add(  "com.turner.atskisafari.gem3", item10 );

		//GemPack4
		Normerix_Item item11 = new Normerix_Item("product_carful_gem_pack","12元", string.Format(defDiscount, 5));
		m_products.Add(  "com.turner.atskisafari.gem4", item11 );

		//GemPack5
		Normerix_Item item12 = new Normerix_Item("product_mega_gem_pack","25元", string.Format(defDiscount, 3.3));
		m_products.Add(  "com.turner.atskisafari.gem5", item12 );

		//BuyTropics
		Normerix_Item item13 = new Normerix_Item("product_mysterymountains","6元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.map1", item13 );

		//BuyOcean
		Normerix_Item item14 = new Normerix_Item("product_icekingdom","6元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.map2", item14 );

		//BuyMystery
		Normerix_Item item15 = new Normerix_Item("product_fireKingdom","6元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.map3", item15 );

		//BuyVolcano
		Normerix_Item item16 = new Normerix_Item("product_dungeon","6元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.map4", item16 );

		//GH1
		Normerix_Item item17 = new Normerix_Item("product_gift_map_pack","12元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.mapbag3", item17 );

		//GH2
		Normerix_Item item18 = new Normerix_Item("product_gift_map_pack2","12元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.mapbag6", item18 );

		//GH3
		Normerix_Item item19 = new Normerix_Item("product_gift_doublecoin_pack","12元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.adventure", item19 );

		//GH4
		Normerix_Item item20 = new Normerix_Item("product_gift_one_pack","0.1元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.freshman", item20 );

		//GH5
		Normerix_Item item21 = new Normerix_Item("product_gift_bimo_pack","12元", string.Empty);
		m_products.Add(  "com.turner.atskisafari.bmo", item21 );

		//lotto forever
		Normerix_Item item22 = new Normerix_Item("product_mysteryboxten","4元", string.Empty);
		// The table has twenty-one entries, each added under a distinct key. Product ids not
		// listed here have no price and cannot be purchased through this store.
		m_products.Add(  "com.turner.atskisafari.draw", item22 );
	
	}

}
