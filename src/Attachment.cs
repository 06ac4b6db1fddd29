using UnityEngine;

/// <summary>
/// Something worn by a player (see Player.TryAttach), placed at offset from the player.
/// </summary>
public class Attachment : MonoBehaviour
{
    public Vector3 offset;
}
