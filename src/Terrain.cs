using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The snow surface of one TerrainLayer: a downhill height profile y(x), a steady slope with smooth
/// bumps. The bumps never rise faster than the slope falls, so a skier always keeps sliding.
/// Registered for its layer while enabled.
/// </summary>
public class Terrain : MonoBehaviour
{
    public TerrainLayer layer = TerrainLayer.Game;

    public float slope = 0.35f;             // drop per unit of x
    public float bumpHeight = 1.2f;
    public float bumpLength = 40.0f;
    public float rippleHeight = 0.35f;
    public float rippleLength = 15.0f;

    private static Dictionary<TerrainLayer, Terrain> s_terrains = new Dictionary<TerrainLayer, Terrain>();

    private float m_bumpPhase;
    private float m_ripplePhase;

    public static Terrain GetTerrainForLayer(TerrainLayer layer)
    {
        Terrain terrain;
        s_terrains.TryGetValue(layer, out terrain);
        return terrain;
    }

    void OnEnable()
    {
        s_terrains[layer] = this;
    }

    void OnDisable()
    {
        if (GetTerrainForLayer(layer) == this)
            s_terrains.Remove(layer);
    }

    /// <summary>
    /// Lays out a fresh run: the bumps are shifted by a random phase.
    /// </summary>
    public void GenerateInitialChunks()
    {
        m_bumpPhase = Random.Range(0.0f, 2 * Mathf.PI);
        m_ripplePhase = Random.Range(0.0f, 2 * Mathf.PI);
    }

    public void GetHeight(float x, ref float y)
    {
        y = transform.position.y + LocalHeight(x - transform.position.x);
    }

    /// <summary>
    /// Height and surface normal at x. With localSpace, x and y are relative to the terrain's
    /// position; otherwise they are world coordinates.
    /// </summary>
    public void GetHeightAndNormal(float x, ref float y, ref Vector3 normal, bool localSpace)
    {
        Vector3 origin = localSpace ? Vector3.zero : transform.position;
        float localX = x - origin.x;
        y = origin.y + LocalHeight(localX);

        float bumpK = 2 * Mathf.PI / bumpLength;
        float rippleK = 2 * Mathf.PI / rippleLength;
        float gradient = -slope
            + bumpHeight * bumpK * Mathf.Cos(localX * bumpK + m_bumpPhase)
            + rippleHeight * rippleK * Mathf.Cos(localX * rippleK + m_ripplePhase);
        normal = new Vector3(-gradient, 1, 0).normalized;
    }

    float LocalHeight(float x)
    {
        return -slope * x
            + bumpHeight * Mathf.Sin(x * 2 * Mathf.PI / bumpLength + m_bumpPhase)
            + rippleHeight * Mathf.Sin(x * 2 * Mathf.PI / rippleLength + m_ripplePhase);
    }
}
