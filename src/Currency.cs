/// <summary>
/// What an item costs or a pack gives. RealMoney items are bought through the StoreManager.
/// </summary>
public enum Currency
{
    Coin,
    Gem,
    RealMoney,
    CharacterToken0,
    CharacterToken1,
    CharacterToken2,
    CharacterToken3
}
