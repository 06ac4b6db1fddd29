/*
 * On click, pushes the serialized menu through the menu manager, skipped if either is missing.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    [SerializeField]
    Menu m_menu;

    public virtual void OnClick()
    {
        MenuManager menuMgr = MenuManager.Instance;

        if (menuMgr && m_menu)
        {
            menuMgr.Push(m_menu);
        }
    }
}
