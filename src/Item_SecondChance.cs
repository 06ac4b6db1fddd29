/*
 * Spends a second chance by despawning the current player and spawning a character-specific
 * replacement prefab at the same position and rotation. Each use is counted in PlayerPrefs, and
 * the count steps the price through the costs array. When an avalanche exists, it is disabled for
 * the replacement's detach delay, measured in real time, and OnJetpackComplete fires when that
 * wait ends; with no avalanche, the callback fires at once.
 */
using UnityEngine;
using System.Collections;

public class Item_SecondChance : Item
{
    public PlayerSkierMounted finnSecondChancePlayerPrefab;
    public PlayerSkierMounted bmoSecondChancePlayerPrefab;
    public PlayerSkierMounted fionaSecondChancePlayerPrefab;

    public int[] costs;

    /// <summary>
    /// The counter persists in PlayerPrefs across sessions until ResetCounter sets it back to zero.
    /// </summary>
    private static readonly string useCounterKey = "Second_Chance_Use_Counter";
    private static int UseCounter 
    {
        get { return PlayerPrefs.GetInt(useCounterKey, 0); }
        set { PlayerPrefs.SetInt(useCounterKey, value); }
    }

    public System.Action OnJetpackComplete;

    private float m_timer;
    private float m_startTime;
    private float m_timeLastFrame;

    public override void RefreshCurrentCost()
    {
        // The use count is clamped to the last index. For example, with three costs and five uses
        // the price is costs[2].
        m_currentCost = costs[Mathf.Clamp(UseCounter,0,costs.Length-1)];
    }

    public static void ResetCounter()
    {
        UseCounter = 0;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Player player = Player.Instance;

        // With no live player there is nothing to replace, so neither the counter nor the
        // avalanche is touched.
        if (!player)
           return;

        Vector3 position = player.transform.position;
        Quaternion rotation = player.transform.rotation;

        Pool.Despawn(player.gameObject);

        PlayerSkierMounted replacementPrefab = null;
        // BMO and Fionna get their own prefabs; every other character uses the Finn prefab.
        switch (Item_Character.Instance.character)
        {
            case Character.BMO:
                replacementPrefab = bmoSecondChancePlayerPrefab;
                break;
            case Character.Fionna:
                replacementPrefab = fionaSecondChancePlayerPrefab;
                break;
            default:
                replacementPrefab = finnSecondChancePlayerPrefab;
                break;
        }

        PlayerManager.SpawnReplacement(player, replacementPrefab, position, rotation);

        // Increment our counter
        UseCounter++;

        // Pause the avalanche if it's there
        if (Avalanche.Instance)
        {
            m_startTime = Time.realtimeSinceStartup;
            m_timeLastFrame = m_startTime;
            // The timer starts detachDelay seconds above the start time and counts down by real
            // elapsed time. For example, a start of 100 with a delay of 2 gives 102, and the loop
            // ends once the timer falls to 100.
            m_timer = m_startTime + replacementPrefab.detachDelay;
            StartCoroutine(PauseAvalanche());
        }
        else if (OnJetpackComplete != null)
            OnJetpackComplete();
    }

    /// <summary>
    /// Pauses the Avalanche while the player is using the Jetpack.
    /// </summary>
    private IEnumerator PauseAvalanche()
    {
        Avalanche.Instance.enabled = false;

        while (m_timer > m_startTime)
        {
            float delta = Time.realtimeSinceStartup - m_timeLastFrame;
            m_timer -= delta;
            m_timeLastFrame = Time.realtimeSinceStartup;
            yield return null;
        }

        if (Avalanche.Instance)
        {
            Avalanche.Instance.enabled = true;
        }

        if (OnJetpackComplete != null)
            OnJetpackComplete();
    }
}
