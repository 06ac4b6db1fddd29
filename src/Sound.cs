using UnityEngine;

/// <summary>
/// A sound effect, known by its GameObject's name. SoundManager plays it.
/// </summary>
public class Sound : MonoBehaviour
{
}
