using UnityEngine;

/// <summary>
/// Swaps the textures of the skier's materials for the equipped skin. There is no art here, so
/// it only logs the change.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    public static ThemeManager Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// An empty textureName puts the material's own texture back.
    /// </summary>
    public void SetSkinTexture(string materialName, string textureName)
    {
        Debug.Log("Skin texture of " + materialName + ": " + (string.IsNullOrEmpty(textureName) ? "default" : textureName));
    }
}
