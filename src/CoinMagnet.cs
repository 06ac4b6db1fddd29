using UnityEngine;

/// <summary>
/// The coin magnet boost. Coins here are paid straight into the count (there are no coin objects
/// to pull), so the running magnet is just the boost's effect: CoinMagnet.Instance while it runs.
/// </summary>
public class CoinMagnet : Consumable
{
    public static CoinMagnet Instance;

    public override Consumable Use()
    {
        Consumable effect = base.Use();
        if (effect)
            Instance = effect as CoinMagnet;
        return effect;
    }
}
