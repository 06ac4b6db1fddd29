using UnityEngine;

/// <summary>
/// A breakable line between two local points. Every circle touching it raises OnContact each frame;
/// the first one touching it at breakSpeed or faster raises OnBreak instead, and the broken line
/// touches nothing more until it is enabled again.
/// </summary>
public class LineCollider : MonoBehaviour
{
    public delegate void ContactDelegate(GeometryUtils.ContactInfo contactInfo, CircleCollider sourceCollider);

    public event ContactDelegate OnContact;
    public event ContactDelegate OnBreak;

    public Vector3 start = new Vector3(-2, 0, 0);
    public Vector3 end = new Vector3(2, 0, 0);
    public float breakSpeed = 18.0f;

    private bool m_broken;

    void OnEnable()
    {
        m_broken = false;
    }

    void Update()
    {
        if (m_broken)
            return;

        Vector3 a = transform.TransformPoint(start);
        Vector3 b = transform.TransformPoint(end);

        // A copy, since the handlers may despawn colliders.
        foreach (CircleCollider circle in CircleCollider.All.ToArray())
        {
            GeometryUtils.ContactInfo contact;
            if (!GeometryUtils.CircleSegmentContact(circle.transform.position, circle.radius, a, b, out contact))
                continue;

            if (circle.velocity.magnitude >= breakSpeed)
            {
                m_broken = true;
                if (OnBreak != null)
                    OnBreak(contact, circle);
                return;
            }

            if (OnContact != null)
                OnContact(contact, circle);
        }
    }
}
