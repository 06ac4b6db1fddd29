using UnityEngine;

/// <summary>
/// A dish of the daily challenge and the ingredients it needs.
/// </summary>
public class Food : MonoBehaviour
{
    [System.Serializable]
    public class IngredientSlot
    {
        public Ingredient ingredient;
        public bool collected;
    }

    public string displayName;      // locale key

    [SerializeField]
    private IngredientSlot[] m_slots;

    public IngredientSlot[] Slots { get { return m_slots; } }
}
