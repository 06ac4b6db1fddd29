using UnityEngine;

/// <summary>
/// Scores the player's air time. Each landing after at least minAirTime in the air is a stunt:
/// the combo grows by one and the stunt scores airPoints times the combo (bursting the combo
/// star). Staying on the ground for comboTimeout seconds ends the combo (0 is no combo). While the
/// combo multiplier boost runs, the combo counts boostedComboFactor times, and at least that.
/// </summary>
public class StuntManager : MonoBehaviour
{
    public static StuntManager Instance;

    public float minAirTime = 1.0f;
    public float airPoints = 50.0f;
    public string airStyleDescription = "STYLE_AIR";
    public float comboTimeout = 2.0f;
    public FXComboStarBreakOut comboStarBurst;
    public int boostedComboFactor = 2;

    private int m_combo;
    private float m_airTime;
    private float m_groundTime;

    public int Combo
    {
        get { return Consumable.IsRunning("ComboIncreaseMultiplier") ? Mathf.Max(1, m_combo) * boostedComboFactor : m_combo; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Reset()
    {
        m_combo = 0;
        m_airTime = 0;
        m_groundTime = 0;
    }

    void Update()
    {
        Player player = Player.Instance;
        if (!player || !SkiGameManager.Instance.Playing)
            return;

        if (!player.Grounded)
        {
            m_airTime += Time.deltaTime;
            m_groundTime = 0;
            return;
        }

        if (m_airTime >= minAirTime)
        {
            m_combo++;
            SkiGameManager.Instance.AddScore(airPoints, Combo, airStyleDescription);
            if (comboStarBurst)
                comboStarBurst.BreakOut();
        }
        m_airTime = 0;

        m_groundTime += Time.deltaTime;
        if (m_combo > 0 && m_groundTime >= comboTimeout)
        {
            m_combo = 0;
            SkiGameManager.Instance.BreakCombo();
        }
    }
}
