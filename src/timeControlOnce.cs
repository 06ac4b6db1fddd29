/// <summary>
/// Runs an action once after the given seconds of unscaled time, counted on
/// SkiGameManager's per-frame update.
/// </summary>
public class timeControlOnce : timeControl
{
    private dosomething m_action;
    private float m_timeLeft;

    public timeControlOnce(dosomething action, float seconds)
    {
        m_action = action;
        m_timeLeft = seconds;
        SkiGameManager.Instance.m_eventUpdate += Tick;
    }

    void Tick()
    {
        m_timeLeft -= m_deltatime;
        if (m_timeLeft <= 0)
        {
            SkiGameManager.Instance.m_eventUpdate -= Tick;
            m_action();
        }
    }
}
