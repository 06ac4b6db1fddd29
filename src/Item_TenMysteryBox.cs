using UnityEngine;

public class Item_TenMysteryBox : Item_CurrencyPackDiscrete
{
    [SerializeField]
    private int addCommonBox = 10;

    [SerializeField]
    private int addRareBox = 1;

    public override void Activate()
    {
        // Adds the rare boxes (flag true), then the common ones (flag false).
        GameState.IncrementMysteryBoxCount(addRareBox, true);
        GameState.IncrementMysteryBoxCount(addCommonBox, false);
    }
}
