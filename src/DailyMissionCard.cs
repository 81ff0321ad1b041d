/*
 * Modal card for one daily mission: it fades in a background, fills in the text, theme background
 * and rarity border, then scales the card up. Closing runs the scale and fade in reverse. Open and
 * Close each stop any coroutine running on this component and start a new sequence, kept in
 * _animationRoutine. PlayMission marks the mission unlocked and stores an instantiated mission as
 * GameManager.currentMission. It then logs analytics, sets human-versus-AI match settings and
 * loads the Game scene.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections.Generic;
using System;

public class DailyMissionCard : MonoBehaviour 
{
	[Header("Info Fields")]
	[SerializeField] public Text title;
	[SerializeField] public Text description;
	[SerializeField] public Text prize;

	[Header("Spawning")]
	[SerializeField] public AnimationCurve fadeEasingCurve;
	[SerializeField] public float fadeEasingSpeed;

	[SerializeField] public AnimationCurve cardEasingCurve;
	[SerializeField] public float cardEasingSpeed;

	[Header("Card Themes")]
	public DailyMissionCardTheme[] cardThemes;

	[Header("Card Element Graphics")]
	public Sprite rareBorder;
	public Sprite legendaryBorder;
	public Sprite achievementBorder;

	[Header("Card Components")]
	[SerializeField] public Image fadeBackground;
	[SerializeField] public GameObject cardObject;
	[SerializeField] public Image cardBackground;
	[SerializeField] public Image achievementIcon;
	[SerializeField] public Button playButton;
	[SerializeField] public ReplayCard replayCard;

	[SerializeField] public Image borderIcon;

	private Serializer.Mission _mission;
	/// <summary>
	/// Holds the mission last passed to OpenDailyMissionCard; it is null until then.
	/// </summary>
	public Serializer.Mission Mission { get { return _mission; } }

	private IEnumerator _animationRoutine;

	void Start()
	{
		// The background stays hidden until the first fade-in activates it.
		fadeBackground.gameObject.SetActive(false);
	}

	public void OpenDailyMissionCard(Serializer.Mission mission)
	{
		Debug.Log("opening mission card");

		gameObject.SetActive(true);

		_mission = mission;

		// Any running open or close animation is stopped, with the fade and scale it started, so
		// two routines never fight over the scale and fade.
		if (_animationRoutine != null)
		{
			// StopAllCoroutines also stops the nested fade and scale routines, which run as
			// separate coroutines on this component.
			StopAllCoroutines();
		}

		_animationRoutine = SpawnMissionCardRoutine();

		StartCoroutine(_animationRoutine);
	}

	public void CloseDailyMissionCard()
	{
		Debug.Log("closing mission card");

		if (_animationRoutine != null)
		{
			StopAllCoroutines();
		}

		_animationRoutine = DespawnMissionCardRoutine();

		StartCoroutine(_animationRoutine);

		// The replay card is dismissed at once, not after the closing animation.
		replayCard.DismissReplayCard();
	}

	private void RefreshCardInfo()
	{
		title.text = SingletonBase<LocalizationManager>.Instance.GetString(_mission.missionName);
		// A formatted string is used when replacement arguments exist; otherwise the key is looked
		// up plainly.
		if (_mission.missionDescriptionReplaceStrings != null) {
			string[] args = _mission.missionDescriptionReplaceStrings;
			description.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString(_mission.missionDescription, args);
		} 
		else 
		{
			description.text = SingletonBase<LocalizationManager>.Instance.GetString(_mission.missionDescription);
		}

		prize.text = _mission.CoinRewardAmount().ToString();

		// The loop does not break, so the last matching theme wins; epic missions take the epic
		// background, and SetNativeSize resizes the image to it.
		for (int i = 0; i < cardThemes.Length; i++)
		{
			if (_mission.missionTheme == cardThemes[i].missionTheme)
			{
				cardBackground.sprite = _mission.epic ? cardThemes[i].epicCardBackground : cardThemes[i].cardBackground;
				cardBackground.SetNativeSize();
			}
		}

		if (_mission.rarity == Rarity.Achievement)
		{
			achievementIcon.gameObject.SetActive(true);
		}
		else
		{
			achievementIcon.gameObject.SetActive(false);
		}

		// Set the border
		switch ( _mission.rarity)
		{
		case Rarity.Common:
			borderIcon.gameObject.SetActive(false);
			break;

		case Rarity.Rare:
				borderIcon.gameObject.SetActive(true);
				borderIcon.sprite = rareBorder;
			break;

		case Rarity.Legendary:
				borderIcon.gameObject.SetActive(true);
				borderIcon.sprite = legendaryBorder;
			break;

		case Rarity.Achievement:
				borderIcon.gameObject.SetActive(true);
				borderIcon.sprite = achievementBorder;
			break;
		}
	}

	public void PlayMission()
	{
		GameManager gameManager = SingletonBase<GameManager>.Instance;

		// The save happens only when the mission was not yet unlocked.
		if (!gameManager.PlayerData.unlockedDailyMissions.Contains(_mission.id))
		{
			gameManager.PlayerData.unlockedDailyMissions.Add(_mission.id);
			gameManager.SaveGame();

		}
		// currentMission receives the result of instantiatedMission(), and active is set on that
		// result rather than on _mission.
		gameManager.currentMission = _mission.instantiatedMission();
		Serializer.Mission mission = SingletonBase<GameManager>.Instance.currentMission;

		mission.active = true;

		if (mission.isRandomMission)
		{
			// Generated missions are named by their date, with months and days not zero-padded.
			string missionName = "GeneratedMission_" + mission.date.Year + "-" + mission.date.Month + "-" + mission.date.Day;
			AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Started", missionName }, 0f);

			AnalyticsController.FlurryEvent("PLAY_MISSION_SELECTED",
				new Dictionary<string, string>
				{
				{"from", "mission_screen"},
				{"mission", missionName}
				});
		}
		else 
		{
			AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Started", mission.missionName }, 0f);
			AnalyticsController.FlurryEvent("PLAY_MISSION_SELECTED",
				new Dictionary<string, string>
				{
				{"from", "mission_screen"},
				{"mission", mission.missionName}
				});
		}

		// Player one is human and player two is AI.
		gameManager.matchSettings.p1AIOn = false;
		gameManager.matchSettings.p2AIOn = true;
		gameManager.matchSettings.demoMode = false;

		SceneManager.LoadScene("Game");
		// LoadScene takes effect later in the frame, so this assignment still runs after the call.
		gameManager.activeScene = Utils.Scenes.Main;
	}

	#region SpawnAnimation
	private IEnumerator SpawnMissionCardRoutine()
	{
		yield return StartCoroutine(FadeBackgroundRoutine(1));

		// Card content is filled only after the background has faded in.
		RefreshCardInfo();

		replayCard.ShowReplay(_mission);

		yield return StartCoroutine(ScaleRoutine(1));

	}

	private IEnumerator DespawnMissionCardRoutine()
	{
		yield return StartCoroutine(ScaleRoutine(-1));

		yield return StartCoroutine(FadeBackgroundRoutine(-1));

	}

	/// <summary>
	/// Each frame moves progress by deltaTime times fadeEasingSpeed, so a speed of 2 takes about
	/// half a second. Only the alpha changes, and the final step may overshoot 0 or 1 before the
	/// curve is evaluated.
	/// </summary>
	private IEnumerator FadeBackgroundRoutine(int direction)
	{
		bool process = true;

		var origColor = fadeBackground.color;

		if (direction < 0) // fade out
		{
			float progress = 1.0f;
			while (process)
			{
				progress -= Time.deltaTime * fadeEasingSpeed;


				float alpha = fadeEasingCurve.Evaluate(progress);
				fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

				if (progress <= 0.0f)
				{
					process = false;
				}

				yield return new WaitForEndOfFrame();
			}

			// Fade-out ends by deactivating the background, and fade-in starts by activating it.
			fadeBackground.gameObject.SetActive(false);

		} 
		else 
		{
			fadeBackground.gameObject.SetActive(true);

			float progress = 0.0f;
			while (process)
			{
				progress += Time.deltaTime * fadeEasingSpeed;
				float alpha = fadeEasingCurve.Evaluate(progress);
				fadeBackground.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

				if (progress >= 1.0f)
				{
					process = false;
				}

				yield return new WaitForEndOfFrame ();
			}
		}
	}

	/// <summary>
	/// Mirrors the fade with cardEasingSpeed, so a speed of 4 takes about a quarter second; the
	/// curve value is applied uniformly on all three axes.
	/// </summary>
	private IEnumerator ScaleRoutine(int direction)
	{
		bool process = true;

		if (direction < 0) // scale down
		{
			float progress = 1.0f;
			while (process)
			{
				progress -= Time.deltaTime * cardEasingSpeed;

				float scale = cardEasingCurve.Evaluate(progress);
				cardObject.transform.localScale = new Vector3(scale, scale, scale);

				if (progress <= 0.0f)
				{
					process = false;
				}

				yield return new WaitForEndOfFrame();
			}

			// The card is deactivated only after it has shrunk.
			cardObject.gameObject.SetActive(false);

		} 
		else 
		{
			cardObject.gameObject.SetActive(true);

			float progress = 0.0f;
			while (process)
			{
				progress += Time.deltaTime * cardEasingSpeed;

				float scale = cardEasingCurve.Evaluate(progress);
				cardObject.transform.localScale = new Vector3(scale, scale, scale);

				if (progress >= 1.0f)
				{
					process = false;
				}

				yield return new WaitForEndOfFrame ();
			}
		}
	}
	#endregion
}
