using UnityEngine;

/// <summary>
/// Base of the widgets that place themselves on screen from the UI camera and UIRoot they hang
/// under; each subclass does its placing in Update.
/// </summary>
public abstract class CustomAnchor : MonoBehaviour
{
    public Camera uiCamera;

    // Place once, then remove this component.
    public bool runOnlyOnce = true;

    protected UIRoot mRoot;

    protected virtual void Awake()
    {
        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
        if (uiCamera == null)
            uiCamera = NGUITools.FindInParents<Camera>(gameObject);
    }

    public abstract void Update();
}
