using UnityEngine;

/// <summary>
/// Bought once: while it is unlocked every coin collected counts twice.
/// </summary>
public class Item_CoinDoubler : Item_NonConsumableProduct
{
    public override void Init()
    {
        base.Init();

        SkiGameManager.Instance.coinMultiplier = Unlocked ? 2 : 1;
    }
}
