using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's own 2D contact shape: a circle around the object's position. It carries the
/// velocity its Skier moves with, so contacts (a treasure pool, an updraft) can change it.
/// </summary>
public class CircleCollider : MonoBehaviour
{
    public static readonly List<CircleCollider> All = new List<CircleCollider>();

    public float radius = 0.5f;
    public TerrainLayer terrainLayer = TerrainLayer.Game;
    public Vector3 velocity;

    public float SqrRadius { get { return radius * radius; } }

    void OnEnable()
    {
        All.Add(this);
    }

    void OnDisable()
    {
        All.Remove(this);
    }
}
