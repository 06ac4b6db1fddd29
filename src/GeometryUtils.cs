using UnityEngine;

public static class GeometryUtils
{
    public struct ContactInfo
    {
        public Vector3 position;
    }

    /// <summary>
    /// True when the circle touches the segment a-b in the x-y plane; contact.position is the
    /// touching point on the segment.
    /// </summary>
    public static bool CircleSegmentContact(Vector3 center, float radius, Vector3 a, Vector3 b, out ContactInfo contact)
    {
        Vector3 segment = new Vector3(b.x - a.x, b.y - a.y, 0);
        Vector3 toCenter = new Vector3(center.x - a.x, center.y - a.y, 0);
        float t = segment.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(toCenter, segment) / segment.sqrMagnitude) : 0;
        Vector3 closest = a + (b - a) * t;

        contact.position = closest;
        return (toCenter - segment * t).sqrMagnitude <= radius * radius;
    }
}
