using UnityEngine;

/// <summary>
/// A dialogue on MenuManager's dialogue stack: a title, a text, an optional picture and up to three
/// buttons. Ok and cancel run the actions given to Setup; a button without an action closes the
/// dialogue. The close button and the back key act as cancel. A dialogue made on demand (the
/// prefabs' InstantiatedOnDemand) is destroyed by MenuManager once it has closed.
/// </summary>
public class Dialogue : Menu
{
    [SerializeField] private UILabel m_title;
    [SerializeField] private UILabel m_text;
    [SerializeField] private UISprite m_picture;
    [SerializeField] private UIButton m_okButton;
    [SerializeField] private UIButton m_cancelButton;
    [SerializeField] private UIButton m_closeButton;

    private System.Action m_okAction;
    private System.Action m_cancelAction;

    public override void Awake()
    {
        base.Awake();

        // The blocking dialogue has no buttons at all.
        if (m_okButton)
            EventDelegate.Add(m_okButton.onClick, OnOk);
        if (m_cancelButton)
            EventDelegate.Add(m_cancelButton.onClick, OnCancel);
        if (m_closeButton)
            EventDelegate.Add(m_closeButton.onClick, OnCancel);
    }

    /// <summary>
    /// A null label hides its button. The picture is a sprite name; without one the picture is
    /// hidden.
    /// </summary>
    public void Setup(string title, string text, string okLabel, System.Action okAction,
        string cancelLabel = null, System.Action cancelAction = null, string pictureName = null)
    {
        m_title.text = title;
        m_text.text = text;

        SetButton(m_okButton, okLabel);
        SetButton(m_cancelButton, cancelLabel);

        m_okAction = okAction;
        m_cancelAction = cancelAction;

        if (m_picture)
        {
            bool hasPicture = !string.IsNullOrEmpty(pictureName);
            m_picture.gameObject.SetActive(hasPicture);
            if (hasPicture)
                m_picture.spriteName = pictureName;
        }
    }

    private static void SetButton(UIButton button, string label)
    {
        if (!button)
            return;

        button.gameObject.SetActive(label != null);
        if (label != null)
            button.GetComponentInChildren<UILabel>().text = label;
    }

    /// <summary>
    /// Runs the cancel action where there is one, else closes. The blocking dialogue stays.
    /// </summary>
    public override bool OnBack()
    {
        if (m_cancelAction != null)
        {
            m_cancelAction();
        }
        else if (IsShown(m_okButton) || IsShown(m_cancelButton) || IsShown(m_closeButton))
        {
            Close();
        }

        return true;
    }

    private static bool IsShown(UIButton button)
    {
        return button && button.gameObject.activeSelf;
    }

    private void OnOk()
    {
        Run(m_okAction);
    }

    private void OnCancel()
    {
        Run(m_cancelAction);
    }

    // The callers' actions close the dialogue themselves where they need to.
    private void Run(System.Action action)
    {
        if (action != null)
            action();
        else
            Close();
    }

    private void Close()
    {
        MenuManager.Instance.PopDialogue();
    }
}
