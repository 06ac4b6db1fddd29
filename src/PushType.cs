/// <summary>
/// Why PushMenu is showing: at launch before the main menu, in the shop after a run, or offering
/// the map gift pack.
/// </summary>
public enum PushType
{
    first,
    finishShop,
    buyMap
}
