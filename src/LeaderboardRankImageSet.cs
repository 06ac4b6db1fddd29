using UnityEngine;

/// <summary>
/// The pictures for high-score ranks, best first; ranks past the last picture share it.
/// </summary>
public class LeaderboardRankImageSet : MonoBehaviour
{
    [SerializeField] private Texture2D[] m_rankImages;

    /// <summary>
    /// The picture for a rank counted from 0; null when there are no pictures.
    /// </summary>
    public Texture2D GetTexture(int rank)
    {
        if (m_rankImages.Length == 0)
            return null;

        return m_rankImages[Mathf.Clamp(rank, 0, m_rankImages.Length - 1)];
    }
}
