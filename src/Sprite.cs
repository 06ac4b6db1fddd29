using UnityEngine;

/// <summary>
/// The drawn picture of a world object; its transform is what gets flipped and scaled.
/// </summary>
public class Sprite : MonoBehaviour
{
}
