using UnityEngine;

/// <summary>
/// On a world object's prefab: how it is placed when spawned on the terrain.
/// </summary>
public class SpawnParams : MonoBehaviour
{
    public float rightClearance = 2.0f;     // how far it reaches right of its position
    public float terrainHeightOffset = 0.0f;
    public bool matchSlopeRotation = true;
}
