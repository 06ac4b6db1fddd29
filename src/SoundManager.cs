using UnityEngine;

/// <summary>
/// Plays music and sound effects. There is no audio device here: it keeps what is playing and logs
/// it. The music and sound switches are kept in PlayerPrefs; nothing plays while switched off.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    private const string MusicEnabledKey = "MusicEnabled";
    private const string SFXEnabledKey = "SFXEnabled";

    // The music the game has asked for; it is heard only while music is enabled.
    private MusicInterface m_currentMusic;

    public bool MusicEnabled
    {
        get { return PlayerPrefs.GetInt(MusicEnabledKey, 1) != 0; }
        set
        {
            if (value != MusicEnabled && m_currentMusic)
                Debug.Log("Music " + (value ? "resumes: " : "muted: ") + m_currentMusic.name);
            PlayerPrefs.SetInt(MusicEnabledKey, value ? 1 : 0);
        }
    }

    public bool SFXEnabled
    {
        get { return PlayerPrefs.GetInt(SFXEnabledKey, 1) != 0; }
        set { PlayerPrefs.SetInt(SFXEnabledKey, value ? 1 : 0); }
    }

    void Awake()
    {
        Instance = this;
    }

    public void PlaySound(Sound sound)
    {
        if (!sound || !SFXEnabled)
            return;

        Debug.Log("Sound: " + sound.name);
    }

    public void PlayRandomSound(Sound[] sounds)
    {
        if (sounds.Length == 0)
            return;

        PlaySound(sounds[Random.Range(0, sounds.Length)]);
    }

    public void PlayMusic(MusicInterface music)
    {
        if (music == m_currentMusic)
            return;

        m_currentMusic = music;
        if (music && MusicEnabled)
            Debug.Log("Music: " + music.name);
    }

    // Lets the current track end (after a run).
    public void FinishMusic()
    {
        if (m_currentMusic && MusicEnabled)
            Debug.Log("Music finishes: " + m_currentMusic.name);
        m_currentMusic = null;
    }

    public void StopMusic()
    {
        if (m_currentMusic && MusicEnabled)
            Debug.Log("Music stops: " + m_currentMusic.name);
        m_currentMusic = null;
    }
}
