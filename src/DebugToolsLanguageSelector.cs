/*
 * Builds one button per LocalizationManager language under this object, sorted alphabetically with
 * "None" last. A click loads that language and reloads the debug tool's content tabs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DebugToolsLanguageSelector : MonoBehaviour
{
	public GameObject buttonTemplate;
    
	private void Start()
	{
		string[] names = Enum.GetNames(typeof(LocalizationManager.Languages));
		Array.Sort<string>(names, new Comparison<string>(CompareLanguage));
		int num = Array.IndexOf<string>(names, "None");
		foreach (string text in names)
		{
			string text2 = text;
			string originalLanguage = text;
			// Names starting with "Chinese" show their suffix first, so a name like
			// ChineseTraditional displays as "Traditional Chinese". The click still passes the
			// unchanged enum name.
			if (text2.StartsWith("Chinese"))
			{
				string str = text2.Substring(0, "Chinese".Length);
				string str2 = text2.Substring("Chinese".Length, text2.Length - str.Length);
				text2 = str2 + " " + str;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.buttonTemplate);
			gameObject.transform.SetParent(base.gameObject.transform, false);
			gameObject.GetComponentInChildren<Text>().text = text2;
			
			gameObject.GetComponent<Button>().onClick.AddListener(() =>
				{
					SingletonBase<LocalizationManager>.Instance.LoadLanguage(originalLanguage);
					SingletonBase<DebugToolsBehaviour>.Instance.ReloadContentTabs();
				});
		}
	}

	/// <summary>
	/// Puts "None" after every other name and orders the rest with string.Compare.
	/// </summary>
	private static int CompareLanguage(string s1, string s2)
	{
		if (s1.Equals("None"))
		{
			return 1;
		}
		if (s2.Equals("None"))
		{
			return -1;
		}
		return string.Compare(s1, s2);
	}
}
