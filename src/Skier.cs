using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Anything that slides on the terrain of its collider's layer: gravity pulls it down, on the
/// ground it follows the surface downhill, speeding up to maxSpeed, and in the air it flies free.
/// Its velocity is kept on its CircleCollider so contacts can change it.
/// </summary>
[RequireComponent(typeof(CircleCollider))]
public class Skier : MonoBehaviour
{
    // The layer skiers normally ride: the game layer.
    public static class TerrainLayer
    {
        public const global::TerrainLayer Normal = global::TerrainLayer.Game;
    }

    public static readonly List<Skier> AllSkiers = new List<Skier>();

    public float gravity = 25.0f;
    public float maxSpeed = 20.0f;
    public float lateralDrag = 0.1f;           // share of the speed lost per second on the ground
    public float groundSuction = 0.3f;         // how far above the ground it is still pulled down onto it
    public float brakeDeceleration = 20.0f;    // how fast a skier above its top speed slows to it

    private CircleCollider m_collider;
    private bool m_grounded;

    public CircleCollider Collider { get { return m_collider; } }
    public bool Grounded { get { return m_grounded; } }

    protected virtual float MaxSpeed { get { return maxSpeed; } }
    protected virtual float LateralDrag { get { return lateralDrag; } }
    protected virtual float GroundSuction { get { return groundSuction; } }

    public static void DisableAllSkiers()
    {
        foreach (Skier skier in AllSkiers.ToArray())
            Pool.Despawn(skier.gameObject);
    }

    protected virtual void Awake()
    {
        m_collider = GetComponent<CircleCollider>();
    }

    protected virtual void OnEnable()
    {
        AllSkiers.Add(this);
    }

    protected virtual void OnDisable()
    {
        AllSkiers.Remove(this);
    }

    protected virtual void Update()
    {
        float dt = Time.deltaTime;
        Vector3 velocity = m_collider.velocity;
        Vector3 position = transform.position;

        velocity.y -= gravity * dt;
        position += velocity * dt;

        Terrain terrain = Terrain.GetTerrainForLayer(m_collider.terrainLayer);
        bool wasGrounded = m_grounded;
        m_grounded = false;
        if (terrain)
        {
            float height = 0;
            Vector3 normal = Vector3.up;
            terrain.GetHeightAndNormal(position.x, ref height, ref normal, false);
            float ground = height + m_collider.radius;

            // Touching the ground, or just above it while sliding along (not jumping off).
            if (position.y <= ground || (wasGrounded && velocity.y <= 0 && position.y <= ground + GroundSuction))
            {
                m_grounded = true;
                position.y = ground;

                Vector3 downhill = new Vector3(normal.y, -normal.x, 0);
                float speed = Vector3.Dot(velocity, downhill);
                speed -= speed * LateralDrag * dt;
                if (speed > MaxSpeed)
                    speed = Mathf.Max(MaxSpeed, speed - brakeDeceleration * dt);
                velocity = downhill * speed;

                transform.rotation = Quaternion.LookRotation(Vector3.forward, normal);
            }
        }

        m_collider.velocity = velocity;
        transform.position = position;
    }
}
