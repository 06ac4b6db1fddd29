/*
 * Freezes the player on every frame their x-y position is inside a width-by-height box centred
 * here, drawn in red as a gizmo.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public float width = 1;
    public float height = 1;

    protected float m_halfWidth;
    protected float m_halfHeight;

    protected void Awake()
    {
        // The halves are cached in Awake, so later size edits do not move the bounds.
        m_halfWidth = width * 0.5f;
        m_halfHeight = height * 0.5f;
    }

    void Update()
    {
        if (Player.Instance)
        {
            Vector2 delta = transform.position - Player.Instance.transform.position;

            if (delta.x >= -m_halfWidth && delta.x <= m_halfWidth && delta.y >= -m_halfHeight && delta.y <= m_halfHeight)
            {
                Player.Instance.Freeze();
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 0));
    }
}
