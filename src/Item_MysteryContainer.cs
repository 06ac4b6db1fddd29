/*
 * Activation runs the base step and then uses the linked mystery container; Unlocked always reads
 * false and discards writes.
 */
using UnityEngine;

public class Item_MysteryContainer : Item
{
    public MysteryContainer mysteryContainer;

    public override bool Unlocked
    {
        get { return false; }
        set { }
    }

    public override void Activate()
    {
        base.Activate();

        mysteryContainer.Use();
    }
}
