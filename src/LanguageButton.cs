/*
 * On click, switches the locale manager to the serialized language code, or does nothing when
 * there is no locale manager.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    [SerializeField]
    string m_languageCode = "en";

    public void OnClick()
    {
        LocaleManager localeManager = LocaleManager.Instance;

        if (localeManager)
        {
            localeManager.ChangeLocale(m_languageCode);
        }
    }
}
