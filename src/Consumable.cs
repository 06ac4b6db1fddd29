using UnityEngine;

/// <summary>
/// Something the player holds a count of and uses up, such as a boost. Use takes one; when the
/// consumable lasts a while (duration), it spawns a copy of itself as the running effect, whose
/// Cooldown goes from 1 to 0 and which destroys itself at the end.
/// </summary>
public class Consumable : MonoBehaviour
{
    public float duration;

    private Consumable m_instance;      // the running effect spawned by Use
    private bool m_isEffect;
    private float m_timeLeft;

    /// <summary>
    /// Kept in GameState.
    /// </summary>
    public int CurrentCount
    {
        get { return GameState.GetInt("Consumable_" + name); }
        set { GameState.SetInt("Consumable_" + name, value); }
    }

    /// <summary>
    /// One is held and none is running.
    /// </summary>
    public bool CanUse
    {
        get { return CurrentCount > 0 && !m_instance; }
    }

    /// <summary>
    /// The effect of the catalogue's consumable of that name is running.
    /// </summary>
    public static bool IsRunning(string name)
    {
        return System.Array.Exists(ItemManager.Instance.consumables, c => c.name == name && c.m_instance);
    }

    public float Cooldown
    {
        get { return duration > 0 ? Mathf.Clamp01(m_timeLeft / duration) : 0f; }
    }

    /// <summary>
    /// Returns the running effect, or null when there is none.
    /// </summary>
    public virtual Consumable Use()
    {
        if (!CanUse)
            return null;

        CurrentCount--;

        if (duration <= 0)
            return null;

        m_instance = Instantiate(this) as Consumable;
        m_instance.name = name;
        m_instance.m_isEffect = true;
        m_instance.m_timeLeft = duration;
        m_instance.gameObject.SetActive(true);
        return m_instance;
    }

    public void EndEffect()
    {
        if (m_instance)
            Destroy(m_instance.gameObject);
    }

    void Update()
    {
        if (!m_isEffect)
            return;

        m_timeLeft -= Time.deltaTime;
        if (m_timeLeft <= 0)
            Destroy(gameObject);
    }
}
