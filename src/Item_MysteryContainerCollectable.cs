using UnityEngine;

/// <summary>
/// Activation runs the base step and then adds count to the linked container's CurrentCount; for
/// example, 2 held plus a count of 3 gives 5.
/// </summary>
public class Item_MysteryContainerCollectable : Item
{
    public MysteryContainer mysteryContainer;
    public int count;

    public override bool Unlocked
    {
        get { return false; }
        set { }
    }

    public override void Activate()
    {
        base.Activate();

        mysteryContainer.CurrentCount += count;
    }
}
