using UnityEngine;

/// <summary>
/// Attach to an NGUI widget to have it translated using the LocaleManager.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class LocalizeWidget : MonoBehaviour
{
	public string key;

	private string mLanguage;
	private bool mStarted = false;

	/// <summary>
	/// Skips relocalising when the locale name matches the one last applied.
	/// </summary>
	private void OnLocalize (Locale loc)
	{
		if (mLanguage != loc.name)
		{
			Localize();
		}
	}

	private void OnEnable ()
	{
		// Start performs the first translation; after it, re-enabling picks up a language change
		// made while disabled.
		if (mStarted && (LocaleManager.Instance != null))
		{
			Localize();
		}
	}

	private void Start ()
	{
		mStarted = true;
		if (LocaleManager.Instance != null)
		{
			Localize();
		}
	}

	public void Localize ()
	{
		Locale loc = LocaleManager.Instance.locale;
		
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
        UISprite sprite = w as UISprite;

		// If no key has been set, but the component has a UILabel, copy that key.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null)
		{
			// Only before the first translation; afterwards the label holds translated text, which
			// must not become the key.
			key = lbl.text;
		}

		string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Localise(key);

		if (lbl != null)
		{
			// If this is a label used by an input field, we should update its default label instead.
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

			if (input != null && input.label == lbl)
			{
				input.defaultText = val;
			}
			else
			{
				lbl.text = val;
			}
		}
		else if (sprite != null)
		{
			// For sprites the translated value is a sprite name.
			sprite.spriteName = val;
			sprite.MakePixelPerfect();
		}
		
		mLanguage = loc.name;
	}
}
