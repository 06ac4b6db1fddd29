// Stand-in for NGUI's UIRoot: the top of a UI hierarchy. Broadcast sends a message to every object
// under every active root (LocaleManager uses it to announce a new locale).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // The UI is laid out for a fixed virtual screen height.
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot root in FindObjectsOfType<UIRoot>())
        {
            root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
