using UnityEngine;

/// <summary>
/// A music track (title, in-game), known by its GameObject's name. SoundManager plays, finishes
/// and stops it.
/// </summary>
public class MusicInterface : MonoBehaviour
{
}
