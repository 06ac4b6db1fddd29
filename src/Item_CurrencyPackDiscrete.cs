using UnityEngine;

/// <summary>
/// A currency pack sold as one store product.
/// </summary>
public class Item_CurrencyPackDiscrete : Item_CurrencyPack
{
}
