using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityArabicSupport;

// A Locale is a set of LocaleStrings <key,value>
// A LocaleManager provides the dynamic functionality to load and save
// then interface to get a localised string

public class Locale : MonoBehaviour
{
	[System.Serializable]
	public class LanguageKey
	{
		public string key;     // Normalised strings 
		public string val;     // Presentation strings
		
	}
	
	public void BuildDictionary()
	{
		// The table is rebuilt from keys on each call, so edits to Keys take effect only after
		// this runs.
		stringTable.Clear();
		for(int i = 0; i < keys.Length; ++i)
		{
			// The first value for a duplicated key is kept; later ones only log a warning.
			if(!stringTable.ContainsKey(keys[i].key))
			{
				stringTable.Add(keys[i].key, keys[i].val);
			}
			else
			{
				Debug.LogWarning("Duplicated key:"+keys[i].key, this);
			}
		}
		// FixString is set only for Arabic and is never reset here, so it stays null for other
		// locales unless assigned elsewhere.
		if(this.LanguageCode == "ar")
		{
			FixString = ArabicFixer.Fix;
		}
	}
	
	public string GetLocalisedString(string key)
	{
        if (string.IsNullOrEmpty(key))
				return string.Empty;
		string displayText;
		if(stringTable.TryGetValue(key, out displayText))
		{
			return displayText;
		}
		// Missing keys come back in brackets, e.g. "[SHOP_TITLE]", so gaps show on screen; null or
		// empty keys give an empty string.
		return "["+key+"]";
	}
	
	// A short alias
	public string Localise(string key)
	{
		return GetLocalisedString(key);
	}

	
	public void SubstituteFonts()
	{
		// Substitute our fonts with generated fonts
		foreach (Locale.FontSub fontSub in fontSubs)
		{
			// Each proxy font is pointed at the replacement loaded from Resources; a failed load
			// leaves the replacement null.
			fontSub.proxy.replacement = Resources.Load(fontSub.replacement, typeof(UIFont)) as UIFont;
		}
		
		// Unload unused fonts.
		Resources.UnloadUnusedAssets();
	}
	
	public string LanguageCode
	{
		// The language code is the asset name, so locale assets must be named by code, e.g. "ar".
		get { return name; }
	}
	
	public delegate string StringFixer(string val);
	
	public LanguageKey[] Keys
	{
		get
		{
			return keys;
		}
		set
		{
			keys = value;
		}
	}
	
	[System.Serializable]
	public class FontSub
	{
		public UIFont proxy;
		
		[ResourcesLink(typeof(UIFont))]
		public string replacement;
	}
	
	
	[SerializeField] FontSub[] fontSubs = null;
	
	[SerializeField] LanguageKey[] keys;
	
	Dictionary<string, string> stringTable = new Dictionary<string, string>();
	
	public StringFixer FixString;
}
