// Stand-in for NGUI's UICamera: the event dispatcher of the UI. There is no screen to ray-cast
// here, so the host says what was touched and calls Notify, which sends the message (OnClick,
// OnPress) to that object as NGUI does; a touch on nothing goes to fallThrough.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The finger of the event being sent: 0 and up for touches, negative for mouse buttons.
    public static int currentTouchID = -1;

    // Receives the events of touches that hit no UI object.
    public static GameObject fallThrough;

    // Sends funcName (with arg) to go as one touch of the first finger would.
    public static void Notify(GameObject go, string funcName, object arg)
    {
        if (go == null)
        {
            go = fallThrough;
        }
        if (go == null)
        {
            return;
        }
        int previousTouchID = currentTouchID;
        currentTouchID = 0;
        try
        {
            go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            currentTouchID = previousTouchID;
        }
    }
}
