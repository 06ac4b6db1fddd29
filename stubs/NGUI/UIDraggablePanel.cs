// Stand-in for NGUI's UIDraggablePanel as the game's own NGUI build has it: a panel whose content
// moves on press and glides afterwards, with hooks (Awake_0, start_0, LateUpdate_0,
// LateUpdate_guanxing, press_0, RestrictWithinBounds_0) that a subclass fills in
// (qiandaodragpanel, the login-reward strip). The host sends presses, not drags, so the content
// moves only through MoveRelative.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    protected Transform mTrans;
    // The content may move: set by a press, or by a subclass that starts a glide itself.
    protected bool mShouldMove;
    protected bool mPressed;

    void Awake()
    {
        mTrans = transform;
        Awake_0();
    }

    void Start()
    {
        start_0();
    }

    void LateUpdate()
    {
        LateUpdate_0();
        // Glides ("guanxing", inertia) only while the finger is up.
        if (mShouldMove && !mPressed)
        {
            LateUpdate_guanxing();
        }
    }

    void OnPress(bool pressed)
    {
        mPressed = pressed;
        if (pressed)
        {
            mShouldMove = true;
        }
        press_0(pressed);
        if (!pressed)
        {
            RestrictWithinBounds();
        }
    }

    // Pulls the content back by the offset RestrictWithinBounds_0 reports.
    public void RestrictWithinBounds()
    {
        Vector3 constraint = RestrictWithinBounds_0();
        if (constraint != Vector3.zero)
        {
            MoveRelative(constraint);
        }
    }

    public void MoveRelative(Vector3 relative)
    {
        mTrans.localPosition += relative;
    }

    // Hooks for the subclass; the panel itself needs nothing more at these points.
    protected virtual void Awake_0()
    {
    }

    protected virtual void start_0()
    {
    }

    protected virtual void LateUpdate_0()
    {
    }

    protected virtual void LateUpdate_guanxing()
    {
    }

    public virtual void press_0(bool pressed)
    {
    }

    // The offset that would bring the content back inside its bounds; none by default.
    public virtual Vector3 RestrictWithinBounds_0()
    {
        return Vector3.zero;
    }
}
