/*
 * Shows a sleeping character that wakes when a visible skier comes near. Each Wake stops the
 * particles and pushes Sleep 1.3 s ahead, so the sleeping animation resumes only after skiers stay
 * away that long. The sprite and a random sleep sound follow the selected character, refreshed on
 * awake and on each item selection while enabled.
 */
using UnityEngine;

public class SleepingTrigger : MonoBehaviour
{
    public ParticleEmitter particles;
    public AnimatedSprite sprite;

    public AnimatedSprite finnSprite;
    public AnimatedSprite BMOSprite;

    public float radius = 2.0f;

    public Sound[] finnSleepSounds;
    public Sound[] bmoSleepSounds;

    /// <summary>
    /// Cached in Awake, so later changes to radius have no effect; radius 2 gives 4.
    /// </summary>
    float m_sqrRadius;

    void Wake()
    {
        particles.emit = false;

        CancelInvoke("Sleep");
        // Cancelling first leaves a single pending Sleep, pushed back on each wake.
        Invoke("Sleep", 1.3f);
    }

    void Sleep()
    {
        sprite.PlayAnimation("sleeping");
        particles.emit = true;
    }

    void Awake()
    {
        m_sqrRadius = radius * radius;

        UpdateSprite();
    }

    void UpdateSprite()
    {
        ItemManager itemManager = ItemManager.Instance;

        SoundEffect soundEffect = GetComponent<SoundEffect>();
        soundEffect.StopSound();

        if (itemManager)
        {
            ItemSet set = itemManager.GetItemSet("character");
            // Expects the character set to exist. Only Finn and BMO change the sprite and sound;
            // any other character keeps the current ones.
            Item_Character character = set.CurrentItem as Item_Character;

            if (character)
            {
                switch (character.character)
                {
                    case Character.Finn:
                        sprite = finnSprite;
                        finnSprite.gameObject.SetActive(true);
                        BMOSprite.gameObject.SetActive(false);
                        soundEffect.sound = finnSleepSounds[Random.Range(0, finnSleepSounds.Length)];
                        break;
                    case Character.BMO:
                        sprite = BMOSprite;
                        BMOSprite.gameObject.SetActive(true);
                        finnSprite.gameObject.SetActive(false);
                        soundEffect.sound = bmoSleepSounds[Random.Range(0, bmoSleepSounds.Length)];
                        break;
                }
            }
        }

        soundEffect.PlaySound();
    }

    void OnItemSelected(Item selectedItem)
    {
        UpdateSprite();
    }

    void OnEnable()
    {
        ItemManager.OnItemSelected += OnItemSelected;
    }

    void OnDisable()
    {
        ItemManager.OnItemSelected -= OnItemSelected;
    }

    void Update()
    {
        foreach (Skier skier in Skier.AllSkiers)
        {
            if (skier.Collider.terrainLayer == Skier.TerrainLayer.Normal)
            {
                // The conversion to Vector2 drops z, so distance is measured in the x-y plane.
                Vector2 diff = transform.position - skier.transform.position;

                // A skier is in range when the squared distance is below this radius squared plus
                // the skier collider's squared radius, and the camera can see the skier.
                if (diff.sqrMagnitude < m_sqrRadius + skier.Collider.SqrRadius &&
                    CameraUtils.IsPointVisible(skier.transform.position))
                {
                    // Wake fires 0.2 s after a skier comes in range, and again every 0.2 s while
                    // one stays; one nearby skier is enough.
                    if (!IsInvoking("Wake"))
                        Invoke("Wake", 0.2f);
                    break;
                }
            }
        }
    }
}
