using UnityEngine;

public static class TransformUtils
{
    public enum LocalSpaceMode
    {
        // The copy keeps the prefab's local position, rotation and scale under its new parent.
        Keep,
        // The copy keeps its world placement; the caller sets the local values it needs.
        Ignore
    }

    public static T Instantiate<T>(T prefab, Transform parent, LocalSpaceMode mode = LocalSpaceMode.Keep) where T : Component
    {
        T instance = (T)Object.Instantiate(prefab);
        Transform transform = instance.transform;
        transform.parent = parent;

        if (mode == LocalSpaceMode.Keep)
        {
            transform.localPosition = prefab.transform.localPosition;
            transform.localRotation = prefab.transform.localRotation;
            transform.localScale = prefab.transform.localScale;
        }

        return instance;
    }
}
