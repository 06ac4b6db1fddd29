/// <summary>
/// A call with no arguments: the type of SkiGameManager.m_eventUpdate, raised every frame.
/// </summary>
public delegate void dosomething();
