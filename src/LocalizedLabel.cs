using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text that follows the selected language, with an optional set of format arguments.
/// </summary>
public class LocalizedLabel : MonoBehaviour
{
    public string localizationKey;

    private LocalizationManager _lman;
    private string[] localizationReplaceStrings;
    private Text _text;

	// Use this for initialization
	private void Start ()
    {
        _lman = LocalizationManager.Instance;
        _text = GetComponent<Text>();
        SetText();
	}

    private void OnEnable()
    {
        // The handler stays subscribed only while the object is enabled, so the text is set again
        // here for a language change made while it was disabled. Start covers the first display.
        LocalizationManager.LanguageChanged += SetText;
        SetText();
    }

    private void OnDisable()
    {
        LocalizationManager.LanguageChanged -= SetText;
    }

    public void SetKey(string key)
    {
        localizationKey = key;
        localizationReplaceStrings = null;
        SetText();
    }

    /// <summary>
    /// Passing replacement strings switches the label to formatted lookup until the other SetKey
    /// overload is called.
    /// </summary>
    public void SetKey(string key, string[] localizationReplaceStrings)
    {
        localizationKey = key;
        this.localizationReplaceStrings = localizationReplaceStrings;
        SetText();
    }

    /// <summary>
    /// Set's the font and the text of this object to the localized version of the key
    /// </summary>
    private void SetText()
    {
        // SetText can be called before Start, for example from SetKey on an object that was never
        // enabled. In that case it does nothing, and Start fills the label later.
        if(_lman == null)
        {
            return;
        }
        _text.font = _lman.GetCurrentFontFamily();
        if(localizationReplaceStrings != null)
        {
            _text.text = _lman.GetFormattedString(localizationKey, localizationReplaceStrings);
        }
        else
        {
            _text.text = _lman.GetString(localizationKey);
        }
    }
}
