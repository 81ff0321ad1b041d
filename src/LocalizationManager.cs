/*
 * Reads the strings of one language from a text asset into a dictionary that every lookup reads.
 * OnAwake and GetString load the current language lazily when nothing is loaded yet. LoadLanguage
 * swaps in a new dictionary and then raises LanguageChanged, so listeners can re-read their text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings by key for the current language, read from Resources/Localization/&lt;Language&gt;
/// (one "key = value" a line; "\n" in a value is a line break). A key with no string gives the key
/// itself back.
/// </summary>
public class LocalizationManager : SingletonBase<LocalizationManager>
{
	public enum Languages
	{
		English
	}

	public static event Action LanguageChanged;

	Languages _currentLanguage = Languages.English;
	Dictionary<string, string> _strings;

	protected override void OnAwake()
	{
		base.OnAwake();
		if (_strings == null)
		{
			LoadLanguage(_currentLanguage.ToString());
		}
	}

	public void LoadLanguage(string language)
	{
		Languages parsed;
		// A name that is not an enum member leaves the loaded strings and the current language
		// unchanged.
		if (!Enum.IsDefined(typeof(Languages), language))
		{
			Debug.LogError("Language not found: " + language);
			return;
		}
		parsed = (Languages)Enum.Parse(typeof(Languages), language);

		_strings = new Dictionary<string, string>();
		TextAsset file = Resources.Load<TextAsset>("Localization/" + language);
		// With no asset the dictionary stays empty, yet the language still switches and the event
		// still fires.
		if (file != null)
		{
			foreach (string line in file.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				// Lines with no '=', or with '=' first (an empty key), are skipped; a value may
				// hold further '=' signs, and a repeated key keeps its last value.
				if (separator <= 0)
				{
					continue;
				}
				string key = line.Substring(0, separator).Trim();
				_strings[key] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			}
		}
		_currentLanguage = parsed;

		if (LanguageChanged != null)
		{
			LanguageChanged();
		}
	}

	public string GetString(string key)
	{
		if (_strings == null)
		{
			LoadLanguage(_currentLanguage.ToString());
		}
		string value;
		if (key != null && _strings.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public string GetFormattedString(string key, string replacement)
	{
		return GetFormattedString(key, new string[] { replacement });
	}

	public string GetFormattedString(string key, string[] replacements)
	{
		// A placeholder numbered past the replacements makes string.Format throw a
		// FormatException.
		return string.Format(GetString(key), replacements);
	}

	public Languages GetCurrentLanguage()
	{
		return _currentLanguage;
	}

	public Languages GetNextLanguage()
	{
		int count = Enum.GetValues(typeof(Languages)).Length;
		// Wraps round to the first language: with a single member, (0 + 1) % 1 = 0 gives English
		// again.
		return (Languages)(((int)_currentLanguage + 1) % count);
	}

	public Font GetCurrentFontFamily()
	{
		return Resources.Load<Font>("Fonts/" + _currentLanguage);
	}

	public TimeSpan GetUtcOffset()
	{
		return TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
	}
}
