using UnityEngine;

/// <summary>
/// Where world objects come from and go to: spawning instantiates a copy, despawning destroys it.
/// </summary>
public static class Pool
{
    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(prefab, position, rotation) as GameObject;
    }

    public static void Despawn(GameObject instance)
    {
        Object.Destroy(instance);
    }
}
