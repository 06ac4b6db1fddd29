using UnityEngine;

/// <summary>
/// Voice lines for game events; one line of the event's set is played at random.
/// </summary>
public class VOEventSounds : MonoBehaviour
{
    public static VOEventSounds Instance;

    public Sound[] startSoundsCompanion;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(Sound[] sounds)
    {
        SoundManager.Instance.PlayRandomSound(sounds);
    }
}
