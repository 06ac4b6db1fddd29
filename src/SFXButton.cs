/// <summary>
/// Reads and sets the sound effects switch on SoundManager, saving each change to GameState.
/// </summary>
public class SFXButton : AudioToggleButton
{
	protected override bool Source
	{
		get { return SoundManager.Instance.SFXEnabled; }
		set { SoundManager.Instance.SFXEnabled = value; GameState.SetString("NowSFXEnabled", value.ToString()); GameState.Save(); }
	}
}
