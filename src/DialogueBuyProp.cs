using UnityEngine;

/// <summary>
/// The in-run dialogue offering more of a boost: the boost's picture, its price and how many the
/// player holds, which updates while the dialogue is open.
/// </summary>
public class DialogueBuyProp : Dialogue
{
    [SerializeField] private UILabel m_priceLabel;
    [SerializeField] private UILabel m_countLabel;

    /// <summary>
    /// The last buy-prop dialogue made.
    /// </summary>
    public static DialogueBuyProp Instance { get; private set; }

    public override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public void Setup(string title, string text, string okLabel, System.Action okAction,
        string cancelLabel, System.Action cancelAction, string textureName, string priceText, int propNum)
    {
        Setup(title, text, okLabel, okAction, cancelLabel, cancelAction, textureName);

        m_priceLabel.text = priceText;
        undateNum(propNum);
    }

    public void undateNum(int count)
    {
        m_countLabel.text = count.ToString();
    }
}
