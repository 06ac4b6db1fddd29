using UnityEngine;

/// <summary>
/// An ingredient of the daily food, with the icon the daily challenge shows for it. On the slope in
/// a run, the player touching its trigger collects it.
/// </summary>
public class Ingredient : MonoBehaviour
{
    public IngredientIcon icon;

    void OnTriggerStay(Collider other)
    {
        if (Player.Instance && other.gameObject == Player.Instance.gameObject)
        {
            DailyFoodManager.Instance.CollectIngredient(this);
            Pool.Despawn(gameObject);
        }
    }
}
