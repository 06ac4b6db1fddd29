using UnityEngine;

/// <summary>
/// The daily login-reward button.
/// </summary>
public class meirilingqubutton : MonoBehaviour
{
    /// <summary>
    /// Opens the login-reward dialogue.
    /// </summary>
    public static void click0()
    {
        MenuManager.Instance.Push(MenuManager.Instance.qiandao);
    }

    void OnClick()
    {
        click0();
    }
}
