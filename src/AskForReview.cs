using UnityEngine;

/// <summary>
/// The finish menu's invitation to review the game. FinishMenu holds it but asks nothing of it: the
/// review prompt itself belongs to the store app, which is not here.
/// </summary>
public class AskForReview : MonoBehaviour
{
}
