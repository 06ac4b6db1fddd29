/// <summary>
/// The three-button dialogue (MenuManager.DefaultThreeButtonDialogue): ok, cancel and close, with a
/// picture of the item it offers. Everything it does is Dialogue's.
/// </summary>
public class DialogueFriends : Dialogue
{
}
