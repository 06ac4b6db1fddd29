public static class CurrencyHelper
{
    /// <summary>
    /// Locale key for the currency's name, singular for one and plural otherwise, e.g. Coin gives
    /// CURRENCY_COIN for 1 and CURRENCY_COIN_PLURAL for 40.
    /// </summary>
    public static string GetLanguageKey(Currency currency, int amount)
    {
        string key = "CURRENCY_" + currency.ToString().ToUpper();
        if (amount != 1)
            key += "_PLURAL";
        return key;
    }
}
