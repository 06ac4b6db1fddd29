using UnityEngine;

/// <summary>
/// Marks something that updrafts carry: an Updraft it is in sets how fast it rises at least.
/// </summary>
[RequireComponent(typeof(CircleCollider))]
public class Flyer : MonoBehaviour
{
    public void SetUpdraftSpeed(float speed)
    {
        CircleCollider circle = GetComponent<CircleCollider>();
        if (circle.velocity.y < speed)
            circle.velocity.y = speed;
    }
}
