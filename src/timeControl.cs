/// <summary>
/// The frame's unscaled time step, set by SkiGameManager at the start of every frame.
/// </summary>
public class timeControl
{
    public static float m_deltatime;
}
