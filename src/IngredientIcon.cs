using UnityEngine;

/// <summary>
/// An ingredient of the daily challenge's food, marked once the player has collected it.
/// </summary>
public class IngredientIcon : MonoBehaviour
{
    [SerializeField] private GameObject m_foundMark;

    public bool Found
    {
        get { return m_foundMark.activeSelf; }
        set { m_foundMark.SetActive(value); }
    }
}
