using UnityEngine;

/// <summary>
/// A playable character. The selected one's instance is Item_Character.Instance.
/// </summary>
public class Item_Character : Item
{
    public static Item_Character Instance;

    public Character character;

    protected override void OnEnable()
    {
        base.OnEnable();
        Instance = this;
        // The selected starting skier spawns this character's skier from now on.
        if (StartingSkier.Instance)
            StartingSkier.Instance.SetCharacter(character);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (Instance == this)
            Instance = null;
    }
}
