/*
 * Sets this object's Text component to a localized help string each time it is enabled. A current
 * mission's own helpText key wins when it is non-empty. Otherwise the game mode chooses the key,
 * taken from the mission when there is one and from the match settings when there is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour {
	// Use this for initialization
	void OnEnable () 
	{
		if (SingletonBase<GameManager>.Instance.currentMission != null)
		{
			// A non-empty helpText is passed to the localization lookup as a key, not shown as
			// text.
			if(SingletonBase<GameManager>.Instance.currentMission.helpText.Length > 0)
			{
				this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString(SingletonBase<GameManager>.Instance.currentMission.helpText);
			}
			else
			{
				Utils.GameMode gameMode = SingletonBase<GameManager>.Instance.currentMission.gameMode;
				// Koth and Football have their own strings, while TeamDeathmatch and every other
				// mode fall back to the opponents-head string.
				if(gameMode == Utils.GameMode.TeamDeathmatch)
				{
					this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("smash_opponents_head");
				}
				else if(gameMode == Utils.GameMode.Koth)
				{
					this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("koth_help_text");
				}
				else if(gameMode == Utils.GameMode.Football)
				{
					this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("soccer_help_text");
				}
				else
				{
					this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("smash_opponents_head");
				}
			}
		}
		else
		{
			// With no mission, the mode comes from matchSettings and maps to the same strings as
			// above.
			Utils.GameMode gameMode = SingletonBase<GameManager>.Instance.matchSettings.gameMode;
			Debug.Log("Game Mode: " + gameMode);
			if(gameMode == Utils.GameMode.TeamDeathmatch)
			{
				this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("smash_opponents_head");
			}
			else if(gameMode == Utils.GameMode.Koth)
			{
				this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("koth_help_text");
			}
			else if(gameMode == Utils.GameMode.Football)
			{
				this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("soccer_help_text");
			}
			else
			{
				this.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("smash_opponents_head");
			}
		}

	}
}
