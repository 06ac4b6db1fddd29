using UnityEngine;

/// <summary>
/// Moves the main camera after the player (at playerOffset from it). Before a run it frames the
/// start at titleOffset; after the player is gone it stays where it is.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public static FollowCamera Instance;

    public Vector3 titleOffset;
    public Vector3 playerOffset = new Vector3(6, 2, 0);
    public float sharpness = 5.0f;          // share of the way to the target covered per second

    void Awake()
    {
        Instance = this;
    }

    public void Snap()
    {
        Transform cameraTransform = Camera.main.transform;
        cameraTransform.position = GetTarget(cameraTransform.position);
    }

    void LateUpdate()
    {
        Transform cameraTransform = Camera.main.transform;
        Vector3 target = GetTarget(cameraTransform.position);
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, target, Mathf.Min(1, sharpness * Time.deltaTime));
    }

    Vector3 GetTarget(Vector3 current)
    {
        Vector3 target = current;
        if (Player.Instance)
            target = Player.Instance.transform.position + playerOffset;
        else if (!SkiGameManager.Instance.Started)
            target = SkiGameManager.Instance.StartPos + titleOffset;
        // The camera keeps its own depth.
        target.z = current.z;
        return target;
    }
}
