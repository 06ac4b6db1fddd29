using UnityEngine;

/// <summary>
/// Opens the platform's activation-code dialog. Hidden once a code has been accepted
/// (Normerix1Manager hides it at that moment too).
/// </summary>
public class ActiveCodeButton : MonoBehaviour
{
    void Start()
    {
        if (GameState.HasKey("hasGetAcitveCode"))
            gameObject.SetActive(false);
    }

    void OnClick()
    {
        Normerix1Manager.Instance.DoShowActiveCodeDialog();
    }
}
