using UnityEngine;

public class Item_TenMysteryBox : Item_CurrencyPackDiscrete
{
    [SerializeField]
    private int addCommonBox = 10;

    [SerializeField]
    private int addRareBox = 1;

    public override void Activate()
    {
        // Adds one box with the flag true, then ten with the flag false.
        GameState.IncrementMysteryBoxCount(1, true);
        GameState.IncrementMysteryBoxCount(10, false);
    }
}
