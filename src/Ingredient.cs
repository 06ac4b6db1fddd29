using UnityEngine;

/// <summary>
/// An ingredient of the daily food, with the icon the daily challenge shows for it.
/// </summary>
public class Ingredient : MonoBehaviour
{
    public IngredientIcon icon;
}
