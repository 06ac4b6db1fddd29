/// <summary>
/// Reads and sets the music switch on SoundManager, saving each new value to GameState.
/// </summary>
public class MusicButton : AudioToggleButton
{
	protected override bool Source
	{
		get { return SoundManager.Instance.MusicEnabled; }
		set { SoundManager.Instance.MusicEnabled = value; GameState.SetString("NowMusicEnbale", value.ToString()); GameState.Save(); }
	}
}
