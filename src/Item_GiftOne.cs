using UnityEngine;

/// <summary>
/// The one-off newcomer pack; the billing SDK says whether it is still on sale.
/// </summary>
public class Item_GiftOne : Item_Gift
{
}
