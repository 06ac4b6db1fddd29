using UnityEngine;

/// <summary>
/// A label that counts up or down toward an amount of a currency. With UseProfileCurrency it
/// follows the player's saved balance by itself; otherwise callers set the amount.
/// </summary>
public class CurrencyLabel : MonoBehaviour
{
    [SerializeField] private UILabel m_label;
    [SerializeField] private Currency m_currency = Currency.Coin;
    [SerializeField] private bool m_useProfileCurrency = false;

    // Seconds each count takes, whatever the difference.
    [SerializeField] private float m_countDuration = 1f;

    private int m_counter;
    private int m_target;
    private int m_from;
    private float m_elapsed;
    private float m_delay;

    public bool UseProfileCurrency { get { return m_useProfileCurrency; } }

    /// <summary>
    /// The amount shown right now.
    /// </summary>
    public int Counter { get { return m_counter; } }

    /// <summary>
    /// True until the shown amount reaches the target, delays included.
    /// </summary>
    public bool Updating { get { return m_counter != m_target; } }

    void OnEnable()
    {
        if (m_useProfileCurrency)
            SetExternalAmount(GameState.GetCurrencyCount(m_currency), true);
    }

    /// <summary>
    /// Counts toward amount from the amount shown now, or jumps there when instant.
    /// </summary>
    public void SetExternalAmount(int amount, bool instant = false)
    {
        m_target = amount;
        m_from = m_counter;
        m_elapsed = 0f;

        if (instant)
        {
            m_counter = amount;
            m_delay = 0f;
        }

        UpdateLabel();
    }

    /// <summary>
    /// Holds the count for this many more seconds.
    /// </summary>
    public void AddDelay(float seconds)
    {
        m_delay += seconds;
    }

    void Update()
    {
        if (m_useProfileCurrency)
        {
            int balance = GameState.GetCurrencyCount(m_currency);
            if (balance != m_target)
                SetExternalAmount(balance);
        }

        if (m_counter == m_target)
            return;

        // Real time, so the count runs while the game is paused.
        if (m_delay > 0f)
        {
            m_delay -= RealTime.deltaTime;
            return;
        }

        m_elapsed += RealTime.deltaTime;
        float t = m_countDuration > 0f ? Mathf.Clamp01(m_elapsed / m_countDuration) : 1f;
        m_counter = t >= 1f ? m_target : Mathf.RoundToInt(Mathf.Lerp(m_from, m_target, t));

        UpdateLabel();
    }

    private void UpdateLabel()
    {
        m_label.text = m_counter.ToString("N0");
    }
}
