using UnityEngine;

/// <summary>
/// The model of a prize won from a mystery box, shown at the chest's reward node.
/// </summary>
public class UIReward : MonoBehaviour
{
    /// <summary>
    /// Makes the item's reward model under parent, at its origin with the prefab's scale.
    /// </summary>
    public static UIReward CreateReward(Item.UIRewardData data, Transform parent)
    {
        GameObject rewardObject = (GameObject)Object.Instantiate(data.prefab);
        rewardObject.transform.parent = parent;
        rewardObject.transform.localPosition = Vector3.zero;
        rewardObject.transform.localRotation = Quaternion.identity;
        rewardObject.transform.localScale = data.prefab.transform.localScale;

        UIReward reward = rewardObject.GetComponent<UIReward>();
        if (reward == null)
            reward = rewardObject.AddComponent<UIReward>();
        return reward;
    }
}
