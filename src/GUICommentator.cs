using UnityEngine;

/// <summary>
/// A character who comments in a speech bubble: a face for the mood and the localised message.
/// </summary>
public class GUICommentator : MonoBehaviour
{
    public enum Expression
    {
        Happy,
        Sad,
        Scared
    }

    [System.Serializable]
    public class Message
    {
        // A locale key.
        public string text;
        public Expression expression;
    }

    public Transition transition;

    [SerializeField] private UILabel m_label;
    [SerializeField] private UISprite m_face;

    // One face sprite name per Expression, in its order.
    [SerializeField] private string[] m_expressionSprites;

    public void ShowMessage(Message message)
    {
        m_label.text = LocaleManager.Instance.locale.Localise(message.text);
        m_face.spriteName = m_expressionSprites[(int)message.expression];
        transition.SetAutoShow();
    }
}
