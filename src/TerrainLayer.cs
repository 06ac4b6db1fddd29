/// <summary>
/// The depth layers that have a terrain of their own: the game layer the player skis on, and the
/// scenery behind it.
/// </summary>
public enum TerrainLayer
{
    Game,
    Background
}
