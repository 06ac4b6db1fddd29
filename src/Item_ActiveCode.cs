using UnityEngine;

/// <summary>
/// The reward for entering an activation code (see Normerix1Manager.onActiveCodeCallBack).
/// </summary>
public class Item_ActiveCode : Item_Gift
{
}
