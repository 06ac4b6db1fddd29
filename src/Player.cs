using UnityEngine;

/// <summary>
/// The human skier. Lift input jumps from the ground and flaps in the air; water and snowballs
/// freeze it for a while, hazards slow it, a treasure pool can set it alight for a burst of speed.
/// A running Super Blue Boost holds it at that burst's speed, a running rocket at rocketSpeed.
/// Player.Instance is the one the human controls (set by PlayerManager).
/// </summary>
public class Player : Skier
{
    public delegate void SimplePlayerDelegate(Player player);
    public delegate void MountDelegate(Player previousPlayer, Player mountedPlayer);
    public delegate void DismountDelegate(PlayerSkierMounted previousPlayer, Player player);

    public static Player Instance;

    public static MountDelegate OnPlayerMount;
    public static DismountDelegate OnPlayerDismount;

    public float jumpSpeed = 12.0f;
    public float flapSpeed = 9.0f;
    public int airFlaps = 1;                    // flaps allowed per stay in the air
    public float liftAcceleration = 0.0f;       // upward push while lift is held in the air
    public float freezeDuration = 1.5f;
    public float frozenMaxSpeed = 3.0f;
    public float igniteDuration = 3.0f;
    public float ignitedSpeedFactor = 1.5f;
    public float rocketSpeed = 40.0f;

    public string upgradeId;
    public string[] bundles;
    public bool hasUpgradeBar;
    public string iconName;

    private float m_liftInput;
    private bool m_liftHeld;
    private int m_flapsLeft;
    private float m_freezeTimer;
    private float m_igniteTimer;
    private Attachment m_attachment;

    public float LiftInput
    {
        get { return m_liftInput; }
        set { m_liftInput = value; }
    }

    public bool HasUpgradeBar { get { return hasUpgradeBar; } }
    private bool Frozen { get { return m_freezeTimer > 0; } }

    // The speed a running rocket or Super Blue Boost holds the player at, or 0.
    private float BoostSpeed
    {
        get
        {
            if (Consumable.IsRunning("StartingSkierOverride_Rocket"))
                return rocketSpeed;
            return Consumable.IsRunning("Booster_SuperBlueBoost") ? maxSpeed * ignitedSpeedFactor : 0;
        }
    }

    protected override float MaxSpeed
    {
        get
        {
            if (Frozen)
                return frozenMaxSpeed;
            if (BoostSpeed > 0)
                return BoostSpeed;
            return m_igniteTimer > 0 ? maxSpeed * ignitedSpeedFactor : maxSpeed;
        }
    }

    /// <summary>
    /// Each purchased level of a matching upgrade gives one more flap in the air.
    /// </summary>
    public void AddUpgrade(Item_Upgrade upgrade)
    {
        airFlaps += upgrade.GetLevel();
    }

    /// <summary>
    /// Attaches a copy of the prefab. An existing attachment stays unless replace is set.
    /// </summary>
    public bool TryAttach(Attachment attachmentPrefab, bool replace)
    {
        if (m_attachment)
        {
            if (!replace)
                return false;
            Destroy(m_attachment.gameObject);
        }

        m_attachment = Instantiate(attachmentPrefab) as Attachment;
        m_attachment.transform.parent = transform;
        m_attachment.transform.localPosition = m_attachment.offset;
        m_attachment.transform.localRotation = Quaternion.identity;
        return true;
    }

    // Water: called every frame the player is in it.
    public void Freeze()
    {
        m_freezeTimer = freezeDuration;
    }

    /// <summary>
    /// A snowball rolls the player up, stuck like in ice. One that is already stuck takes the
    /// normal hazard hit instead (returns false).
    /// </summary>
    public bool Snowball(SnowballTrigger snowball)
    {
        if (Frozen)
            return false;
        m_freezeTimer = freezeDuration;
        return true;
    }

    public void Ignite()
    {
        m_igniteTimer = igniteDuration;
    }

    // A hazard knocks the player back to a share of its speed.
    public void Slow(float speedFactor)
    {
        Collider.velocity *= speedFactor;
    }

    protected override void Update()
    {
        float dt = Time.deltaTime;
        m_freezeTimer -= dt;
        m_igniteTimer -= dt;

        bool pressed = m_liftInput > 0 && !m_liftHeld;
        m_liftHeld = m_liftInput > 0;

        if (Grounded)
            m_flapsLeft = airFlaps;

        if (!Frozen)
        {
            Vector3 velocity = Collider.velocity;
            if (BoostSpeed > 0)
                velocity.x = Mathf.Max(velocity.x, BoostSpeed);
            if (pressed && Grounded)
            {
                velocity.y = Mathf.Max(velocity.y, 0) + jumpSpeed;
            }
            else if (pressed && m_flapsLeft > 0)
            {
                m_flapsLeft--;
                velocity.y = Mathf.Max(velocity.y, flapSpeed);
            }
            else if (m_liftHeld && !Grounded)
            {
                velocity.y += liftAcceleration * dt;
            }
            Collider.velocity = velocity;
        }

        base.Update();
    }
}
