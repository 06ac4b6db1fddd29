/*
 * Chooses, loads and holds the game's active Locale on one shared instance. The language code
 * comes from the saved preference, or from the system language, which is then saved. The Locale
 * asset loads from Resources under LOC/SD, with English as fallback. Each load builds the string
 * table, swaps fonts and broadcasts OnLocalize, and ChangeLocale repeats that path for a requested
 * code.
 */
using UnityEngine;
using System;

public class LocaleManager : MonoBehaviour
{
	public static LocaleManager Instance;
	
	public Locale locale;   // The locale currently in use
	
	private static readonly string languagePrefKey = "LanguagePreference";
	
	private static readonly string csvFileName = "strings_cn.csv";
	private static readonly string configDir = "Assets/Config";
	
	private static string SystemLanguageToCode(SystemLanguage systemLanguage)
	{
		switch (systemLanguage)
		{
		case SystemLanguage.Unknown:
		case SystemLanguage.English:
		// Unknown, English and every language not listed below all map to en.
		default:
			return "en";
		case SystemLanguage.Arabic:
			return "ar";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.Portuguese:
			return "pt";
		case SystemLanguage.Russian:
			return "ru";
		case SystemLanguage.Spanish:
			return "es";
		case SystemLanguage.Turkish:
			return "tr";
		case SystemLanguage.Korean:
			return "ko";
		case SystemLanguage.Chinese:
			return "zh_android";
		case SystemLanguage.Japanese:
    			return "ja";	
		}

	}
	
	/// <summary>
	/// On a Windows player only the bare file name is returned; elsewhere it is prefixed with
	/// Assets/Config.
	/// </summary>
	public static string CSVPath()
	{
		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return csvFileName;
		}
		else
		{
			return LocaleManager.configDir + "/" + LocaleManager.csvFileName;
		}
	}
	
	void Awake()
	{
		// Only the first Awake registers and loads; a later instance leaves Instance and its own
		// locale field as they are.
		if(!Instance)
		{
			Instance = this;
			// Early language load to make it available as soon as possible
    			String lang = GetLanguageCode();
		// The saved or detected language loads; one without a table falls back to English.
		locale = Resources.Load("LOC/SD/" + lang, typeof(Locale)) as Locale;
			if(locale == null)
			{
				Debug.LogWarning("Unable to load locale " + "LOC/SD" + lang);
        			locale = Resources.Load("LOC/SD/" + "en", typeof(Locale)) as Locale;
			}
			if(locale == null)
			{
				Debug.LogWarning("Unable to load locale " + "LOC/SD/" + "en");
			}
			locale.BuildDictionary();
			locale.SubstituteFonts();
			
			// Tell all the languageListeners the locale is loaded
			UIRoot.Broadcast("OnLocalize", locale);
		}
	}
	
	public static string GetLanguageCode()
	{
		string lang;
        	if (PlayerPrefs.HasKey(languagePrefKey))
        	{
            	lang = PlayerPrefs.GetString(languagePrefKey);
        	}
        	else
        	{
			SystemLanguage systemLanguage = Application.systemLanguage;
            lang = SystemLanguageToCode(systemLanguage);
			
            PlayerPrefs.SetString(languagePrefKey, lang);
        }
		return lang;
	}
	
	public void ChangeLocale(String languageCode)
	{
		// Does nothing until a locale is loaded, or when the code equals the current Locale's
		// name, which is its language code.
		if(locale && locale.name != languageCode)
		{
			String langResPath = "LOC/SD/" + languageCode;
			Locale newLocale = Resources.Load(langResPath, typeof(Locale)) as Locale;
			if(newLocale == null)
			{
				Debug.LogWarning("Unable to load locale " + langResPath);
				return;
			}
			
			// The preference is saved only after the load succeeds, so a code with no table never
			// becomes the stored language.
			PlayerPrefs.SetString(languagePrefKey, languageCode);
			locale = newLocale;
			locale.BuildDictionary();
			locale.SubstituteFonts();
			
			// Tell all the languageListeners the locale is loaded
			UIRoot.Broadcast("OnLocalize", locale);
		}
	}
}
