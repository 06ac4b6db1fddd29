/// <summary>
/// The playable characters; Item_Character picks one.
/// </summary>
public enum Character
{
    Finn,
    BMO,
    Fionna
}
