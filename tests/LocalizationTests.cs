/*
 * Checks LocalizationManager and LocalizedLabel on bare GameObjects. A label's Text is filled from
 * its key once a frame has run, and SetKey and LoadLanguage rewrite it. Lookups fall back to the
 * key itself, or to the language already loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class LocalizationTests : EngineTest
{
	LocalizedLabel MakeLabel(string key)
	{
		GameObject go = new GameObject("Label");
		go.AddComponent<Text>();
		LocalizedLabel label = go.AddComponent<LocalizedLabel>();
		label.localizationKey = key;
		return label;
	}

	[Fact]
	public void LabelShowsTheStringOfItsKeyAndFollowsKeyAndLanguageChanges()
	{
		new GameObject("Localization").AddComponent<LocalizationManager>();
		LocalizedLabel label = MakeLabel("the_originals");
		Player.RunFrames(1);
		Text text = label.GetComponent<Text>();
		Assert.Equal("The Originals", text.text);

		label.SetKey("new_x", new string[] { "car" });
		Assert.Equal("New car!", text.text);

		// Clearing the text first proves that LoadLanguage itself writes the label again, even
		// when it reloads the language already in use.
		text.text = "";
		LocalizationManager.Instance.LoadLanguage("English");
		Assert.Equal("New car!", text.text);

		// a language change while the label is hidden shows when it is shown again
		text.text = "";
		label.gameObject.SetActive(false);
		LocalizationManager.Instance.LoadLanguage("English");
		label.gameObject.SetActive(true);
		Assert.Equal("New car!", text.text);
	}

	[Fact]
	public void MissingKeyGivesTheKeyAndAnUnknownLanguageKeepsTheStrings()
	{
		LocalizationManager lman = new GameObject("Localization").AddComponent<LocalizationManager>();
		Assert.Equal("no_such_key", lman.GetString("no_such_key"));
		// An unknown language leaves English loaded and its strings in place.
		lman.LoadLanguage("Klingon");
		Assert.Equal("Unlock", lman.GetString("unlock"));
		Assert.Equal(LocalizationManager.Languages.English, lman.GetCurrentLanguage());
	}
}
