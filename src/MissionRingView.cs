using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The mission cards of the current mission pool, in a row that slides to the selected card. The
/// cards are children of this object, so MissionMenu's scrollViewMissions is this transform. The
/// selected card's mission becomes GameManager.currentMission, which PlaySelectedMission plays.
/// </summary>
public class MissionRingView : MonoBehaviour
{
	//debug tools open every mission
	public static bool ALL_MISSIONS_OPEN = false;

	public GameObject missionCardPrefab;
	public float cardSpacing = 420f;
	public float sideCardScale = 0.8f;
	public float moveSpeed = 8f;

	//which card set is shown: the pool's missions or their hardcore versions
	public bool hardcoreMissionsOn;
	//off while the skip popup or its video is open
	public bool touchEnabled = true;

	private List<GameObject> _cards = new List<GameObject>();
	private List<Serializer.Mission> _missions = new List<Serializer.Mission>();
	private Serializer.MissionPool _pool;
	private int _selectedCard;
	private float _position;
	private bool _assignSelectedMission;

	void OnEnable()
	{
		touchEnabled = true;

		GameManager gman = SingletonBase<GameManager>.Instance;
		if (gman == null || gman.CurrentMissionPool == null)
		{
			return;
		}

		Serializer.MissionPool pool = gman.CurrentMissionPool;

		Serializer.Mission played = gman.currentMission;

		// Another pool starts on its normal cards, unless the mission just played was one of its
		// hardcore missions.
		if (pool != _pool)
		{
			hardcoreMissionsOn = played != null && played.isHardcoreVersion && played.poolId == pool.id;
		}

		RefreshCards();

		// A mission that was played and not completed stays selected for a retry; otherwise the
		// last open mission is shown.
		int playedIndex = -1;
		if (played != null && !played.completed)
		{
			playedIndex = IndexOfMission(played.id);
		}

		if (playedIndex >= 0)
		{
			_selectedCard = playedIndex;
		}
		else
		{
			_selectedCard = LastOpenCard();
		}

		_position = _selectedCard;
		PlaceCards();
	}

	void Update()
	{
		// The selection made when the screen opens is handed to the GameManager one frame later,
		// after MissionMenu.WillEnterMenu has looked at the mission that was played.
		if (_assignSelectedMission)
		{
			_assignSelectedMission = false;
			AssignSelectedMission();
		}

		if (Mathf.Abs(_position - _selectedCard) > 0.001f)
		{
			_position = Mathf.Lerp(_position, _selectedCard, Mathf.Clamp01(moveSpeed * Time.deltaTime));

			if (Mathf.Abs(_position - _selectedCard) <= 0.001f)
			{
				_position = _selectedCard;
			}

			PlaceCards();
		}
	}

	/// <summary>
	/// Rebuilds the cards of the current pool and mode and goes back to the first card.
	/// </summary>
	public void RefreshCards()
	{
		BuildCards();

		_selectedCard = 0;
		_position = 0;
		_assignSelectedMission = true;

		PlaceCards();
	}

	/// <summary>
	/// Rebuilds the cards of the current pool and mode and keeps the selected place in the row.
	/// </summary>
	public void RefreshCardsWithoutMovingToBeginning()
	{
		BuildCards();

		int lastCard = Mathf.Max(0, _missions.Count - 1);
		_selectedCard = Mathf.Clamp(_selectedCard, 0, lastCard);
		_position = Mathf.Clamp(_position, 0, lastCard);
		_assignSelectedMission = true;

		PlaceCards();
	}

	public void MoveToLastOpenMission()
	{
		SelectCard(LastOpenCard());
	}

	public void MoveNext()
	{
		if (!touchEnabled)
		{
			return;
		}

		SelectCard(_selectedCard + 1);
	}

	public void MovePrevious()
	{
		if (!touchEnabled)
		{
			return;
		}

		SelectCard(_selectedCard - 1);
	}

	public void MoveToCard(int index)
	{
		if (!touchEnabled)
		{
			return;
		}

		SelectCard(index);
	}

	private void SelectCard(int index)
	{
		if (_missions.Count == 0)
		{
			return;
		}

		_selectedCard = Mathf.Clamp(index, 0, _missions.Count - 1);
		_assignSelectedMission = false;
		AssignSelectedMission();
	}

	private void AssignSelectedMission()
	{
		if (_selectedCard >= 0 && _selectedCard < _missions.Count)
		{
			SingletonBase<GameManager>.Instance.currentMission = _missions[_selectedCard];
		}
	}

	private int IndexOfMission(int missionId)
	{
		for (int i = 0; i < _missions.Count; i++)
		{
			if (_missions[i].id == missionId)
			{
				return i;
			}
		}

		return -1;
	}

	private bool IsCardLocked(int index)
	{
		if (ALL_MISSIONS_OPEN)
		{
			return false;
		}

		return SingletonBase<GameManager>.Instance.IsMissionLocked(_missions[index]);
	}

	private int LastOpenCard()
	{
		int last = 0;

		for (int i = 0; i < _missions.Count; i++)
		{
			if (!IsCardLocked(i))
			{
				last = i;
			}
		}

		return last;
	}

	private int FirstLockedCard()
	{
		for (int i = 0; i < _missions.Count; i++)
		{
			if (IsCardLocked(i))
			{
				return i;
			}
		}

		return -1;
	}

	private void BuildCards()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		_pool = gman.CurrentMissionPool;

		_missions.Clear();
		if (_pool != null && _pool.missions != null)
		{
			foreach (Serializer.Mission mission in _pool.missions)
			{
				if (!hardcoreMissionsOn)
				{
					_missions.Add(mission);
				}
				else if (mission.hardcoreVersion != null)
				{
					_missions.Add(mission.hardcoreVersion);
				}
			}
		}

		while (_cards.Count < _missions.Count)
		{
			_cards.Add(CreateCard(_cards.Count));
		}

		// Only the next mission to open can be skipped with a video, once a day.
		int skippable = -1;
		if (DateTime.Now >= gman.PlayerData.nextMissionSkipTime)
		{
			skippable = FirstLockedCard();
		}

		for (int i = 0; i < _cards.Count; i++)
		{
			if (i < _missions.Count)
			{
				_cards[i].SetActive(true);
				FillCard(_cards[i], i, i == skippable);
			}
			else
			{
				_cards[i].SetActive(false);
			}
		}

		MissionMenu menu = GetComponentInParent<MissionMenu>();
		if (menu != null && menu.titleText != null && _pool != null)
		{
			menu.titleText.text = SingletonBase<LocalizationManager>.Instance.GetString(_pool.nameKey);
		}
	}

	private GameObject CreateCard(int index)
	{
		GameObject card = (GameObject)Instantiate(missionCardPrefab, transform);
		card.name = "MissionCard" + (index + 1);

		// A card added while MissionMenu flips the cards takes the angle of the others.
		if (_cards.Count > 0)
		{
			card.transform.localEulerAngles = _cards[0].transform.localEulerAngles;
		}

		Button cardButton = card.GetComponent<Button>();
		if (cardButton != null)
		{
			cardButton.onClick.AddListener(() => MoveToCard(index));
		}

		Button playButton = FindButton(card.transform, "PlayButton");
		if (playButton != null)
		{
			playButton.onClick.AddListener(() => OnClickPlay(index));
		}

		Button skipButton = FindButton(card.transform, "Skip");
		if (skipButton != null)
		{
			skipButton.onClick.AddListener(() => OnClickSkip(index));
		}

		return card;
	}

	private void FillCard(GameObject card, int index, bool skippable)
	{
		Serializer.Mission mission = _missions[index];
		LocalizationManager loc = SingletonBase<LocalizationManager>.Instance;

		bool locked = IsCardLocked(index);
		bool finished = _pool.finishedMissionIds != null && _pool.finishedMissionIds.Contains(mission.id);

		SetActive(card.transform, "KeyReward", mission.KeyRewardAmount() > 0);
		SetActive(card.transform, "Lock", locked);
		SetActive(card.transform, "Completed", finished);
		SetActive(card.transform, "Hardcore", mission.isHardcoreVersion);
		SetActive(card.transform, "Epic", mission.epic);
		SetActive(card.transform, "PlayButton", !locked);
		SetActive(card.transform, "Skip", locked && skippable);

		SetText(card.transform, "Number", (index + 1).ToString());
		SetText(card.transform, "Title", loc.GetString(mission.missionName));

		if (mission.missionDescriptionReplaceStrings != null)
		{
			SetText(card.transform, "Description", loc.GetFormattedString(mission.missionDescription, mission.missionDescriptionReplaceStrings));
		}
		else
		{
			SetText(card.transform, "Description", loc.GetString(mission.missionDescription));
		}

		SetText(card.transform, "Reward", mission.CoinRewardAmount().ToString());
		SetText(card.transform, "KeyReward", mission.KeyRewardAmount().ToString());
	}

	private void OnClickPlay(int index)
	{
		if (!touchEnabled)
		{
			return;
		}

		SelectCard(index);

		MissionMenu menu = GetComponentInParent<MissionMenu>();
		if (menu != null)
		{
			menu.PlaySelectedMission();
		}
	}

	private void OnClickSkip(int index)
	{
		if (!touchEnabled)
		{
			return;
		}

		// The skip reward unlocks the next mission of the kind of GameManager.currentMission.
		SelectCard(index);

		MenuHandler menuHandler = GetComponentInParent<MenuHandler>();
		LocalizationManager loc = SingletonBase<LocalizationManager>.Instance;
		Popup popup = menuHandler.GetPopup(Utils.Popups.SkipMissionPopup);

		touchEnabled = false;

		Popup.BtnDelegate watchDel = () =>
		{
			popup.Hide();

			// Touch comes back with the reward (SuperSonicHelper), or now when there is no video.
			if (Supersonic.Agent.isRewardedVideoAvailable())
			{
				SingletonBase<SuperSonicHelper>.Instance.ShowRewardedVideo(Utils.AdRewardType.SkipMission, "SkipMission");
			}
			else
			{
				touchEnabled = true;
			}
		};

		Popup.BtnDelegate cancelDel = () =>
		{
			popup.Hide();
			touchEnabled = true;
		};

		popup.Init(loc.GetString("skip_mission"),
			loc.GetString("watch_video_to_skip_mission"),
			loc.GetString("watch_video"),
			loc.GetString("cancel"),
			string.Empty,
			null, new Vector2(), watchDel, cancelDel);

		menuHandler.ShowPopup(popup, false);
	}

	private void PlaceCards()
	{
		float y = missionCardPrefab != null ? missionCardPrefab.transform.localPosition.y : 0f;

		for (int i = 0; i < _cards.Count; i++)
		{
			float offset = i - _position;
			float scale = Mathf.Lerp(1f, sideCardScale, Mathf.Clamp01(Mathf.Abs(offset)));

			Transform card = _cards[i].transform;
			card.localPosition = new Vector3(offset * cardSpacing, y, card.localPosition.z);
			card.localScale = new Vector3(scale, scale, 1f);
		}
	}

	private static Transform FindDeep(Transform root, string childName)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == childName)
			{
				return child;
			}

			Transform found = FindDeep(child, childName);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	private static Button FindButton(Transform root, string childName)
	{
		Transform child = FindDeep(root, childName);
		return child != null ? child.GetComponent<Button>() : null;
	}

	private static void SetText(Transform root, string childName, string text)
	{
		Transform child = FindDeep(root, childName);
		if (child == null)
		{
			return;
		}

		Text label = child.GetComponent<Text>();
		if (label == null)
		{
			label = child.GetComponentInChildren<Text>();
		}

		if (label != null)
		{
			label.text = text;
		}
	}

	private static void SetActive(Transform root, string childName, bool active)
	{
		Transform child = FindDeep(root, childName);
		if (child != null)
		{
			child.gameObject.SetActive(active);
		}
	}
}
