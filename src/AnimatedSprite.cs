using UnityEngine;

/// <summary>
/// A sprite that plays named frame animations. It keeps which animation and frame are showing; the
/// frames themselves are art that its renderer draws.
/// </summary>
public class AnimatedSprite : MonoBehaviour
{
    [System.Serializable]
    public class Clip
    {
        public string name;
        public int frameCount = 1;
        public float framesPerSecond = 12f;
        public bool loop = true;
    }

    [SerializeField] private Clip[] m_clips;

    private Clip m_current;
    private float m_time;

    public string CurrentAnimation { get { return m_current != null ? m_current.name : null; } }
    public int CurrentFrame { get; private set; }

    /// <summary>
    /// Starts the named animation from its first frame; an unknown name is logged and ignored.
    /// </summary>
    public void PlayAnimation(string animationName)
    {
        foreach (Clip clip in m_clips)
        {
            if (clip.name == animationName)
            {
                m_current = clip;
                m_time = 0f;
                CurrentFrame = 0;
                return;
            }
        }

        Debug.LogWarning(name + " has no animation " + animationName);
    }

    void Update()
    {
        if (m_current == null)
            return;

        m_time += Time.deltaTime;
        int frame = Mathf.FloorToInt(m_time * m_current.framesPerSecond);
        CurrentFrame = m_current.loop ? frame % m_current.frameCount : Mathf.Min(frame, m_current.frameCount - 1);
    }
}
