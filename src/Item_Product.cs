/*
 * Base class for products whose ownership is kept in GameState under the item's name. Any nonzero
 * int reads as unlocked, setting true stores 1, and setting false deletes the key.
 */
using UnityEngine;

public abstract class Item_Product : Item
{
    //--------------------------------------------------------------------------------

    public override bool Unlocked
    {
        get
        {
            return GameState.GetInt(name) != 0;
        }

        set
        {
            if (value)
                GameState.SetInt(name, 1);
            else
                GameState.DeleteKey(name);
        }
    }

    //--------------------------------------------------------------------------------
    public abstract bool Purchasable
    {
        get;
    }
}
