/*
 * Builds a two-button exit confirmation from the menu manager's default dialogue under its
 * dialogue root, fills it with localised title, text and button labels, and pushes it onto the
 * menu stack; the OK action pops that dialogue before quitting the application.
 */
using UnityEngine;

public static class CommonDialogues
{
    /// <summary>
    /// Asks whether to leave the game; ok quits. Returns false when the dialogue could not be shown.
    /// </summary>
    public static bool ExitGame()
    {
        MenuManager menuManager = MenuManager.Instance;
        Locale locale = LocaleManager.Instance.locale;

        Dialogue dialogue = TransformUtils.Instantiate(
            menuManager.DefaultTwoButtonDialogue,
            menuManager.DialogueRoot,
            TransformUtils.LocalSpaceMode.Ignore);
        dialogue.transform.localScale = Vector3.one;
        dialogue.name = "ExitGame";

        dialogue.Setup(
            locale.Localise("GUI_EXIT_TITLE"),
            locale.Localise("GUI_EXIT_DESC"),
            locale.Localise("GUI_OK"),
            () =>
            {
                menuManager.PopDialogue();
                Application.Quit();
            },
            locale.Localise("GUI_CANCEL"),
            null);

        if (!menuManager.Push(dialogue))
        {
            // The refused copy already sits under the dialogue root, so it is destroyed rather
            // than left there unseen.
            Object.Destroy(dialogue.gameObject);
            return false;
        }

        return true;
    }
}
