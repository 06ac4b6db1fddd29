// Stand-in for GoKit's GoSpline: a path through points. The game's paths have two points, so the
// path is walked in straight segments of equal share.
using UnityEngine;

public class GoSpline
{
    readonly Vector3[] m_nodes;

    public GoSpline(Vector3[] nodes)
    {
        m_nodes = nodes;
    }

    // The point a fraction t (0 to 1) along the path.
    internal Vector3 getPoint(float t)
    {
        if (m_nodes.Length == 1)
        {
            return m_nodes[0];
        }
        int segments = m_nodes.Length - 1;
        float scaled = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)scaled, segments - 1);
        return Vector3.Lerp(m_nodes[i], m_nodes[i + 1], scaled - i);
    }
}
