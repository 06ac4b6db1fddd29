using UnityEngine;

public static class CameraUtils
{
    // True when the point is inside the main camera's view.
    public static bool IsPointVisible(Vector3 point)
    {
        Vector3 viewport = Camera.main.WorldToViewportPoint(point);
        return viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
    }
}
