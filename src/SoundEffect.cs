using UnityEngine;

/// <summary>
/// A sound that belongs to a world object (a sleeping character's snoring), played through
/// SoundManager.
/// </summary>
public class SoundEffect : MonoBehaviour
{
    public Sound sound;

    private bool m_playing;

    public void PlaySound()
    {
        m_playing = true;
        SoundManager.Instance.PlaySound(sound);
    }

    public void StopSound()
    {
        if (m_playing && sound)
            Debug.Log("Sound stops: " + sound.name);
        m_playing = false;
    }
}
