using UnityEngine;

/// <summary>
/// A sprite that plays named frame animations. It keeps which animation is showing; the frames
/// themselves are art that its renderer draws.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
    [SerializeField] private string[] m_animations;

    public string CurrentAnimation { get; private set; }

    /// <summary>
    /// Starts the named animation; an unknown name is logged and ignored.
    /// </summary>
    public void PlayAnimation(string animationName)
    {
        if (System.Array.IndexOf(m_animations, animationName) >= 0)
            CurrentAnimation = animationName;
        else
            Debug.LogWarning(name + " has no animation " + animationName);
    }
}
