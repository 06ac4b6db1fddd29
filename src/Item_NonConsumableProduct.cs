/*
 * A product that is bought once. Its unlock flag lives in GameState under the item name, each
 * write re-runs Init, and it stays purchasable only while it is not unlocked.
 */
using UnityEngine;

public abstract class Item_NonConsumableProduct : Item_Product
{
    //--------------------------------------------------------------------------------

    public override bool Unlocked
    {
        get{ return base.Unlocked; }
        
        set {

            if (value)
                GameState.SetInt(name, 1);
            else
                GameState.DeleteKey(name);

            Init();
        }
    }

    //--------------------------------------------------------------------------------
    public override bool Purchasable
    { 
        get 
        { 
            return !Unlocked;
        } 
    }
}
