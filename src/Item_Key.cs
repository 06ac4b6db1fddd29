using UnityEngine;

/// <summary>
/// An item that is unlocked once and then equipped, such as a costume.
/// </summary>
public class Item_Key : Item
{
}
