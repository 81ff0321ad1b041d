/*
 * One day cell of the calendar: it shows the date, a theme icon and a state icon, picks sprites by
 * mission rarity and decides what a click does. InitSlot must run first, because it caches the
 * Button and Text used by IsSelected, the pointer handlers and the sprite methods. It reads the
 * day's mission, sets sprites and state, and registers OnClickSlot. SetSlotState sets
 * _isVideoLocked for earlier days that are neither completed nor unlocked, and _isTimeLocked for
 * days after today. OnClickSlot offers a video unlock for video-locked days and otherwise opens
 * the mission card and updates the controller's selection.
 */
using UnityEngine;

using UnityEngine.UI;
using System;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CalendarSlot : MonoBehaviour , IPointerUpHandler, IPointerDownHandler
{
	[Header("Slot Sprites")]
	public Sprite selectedActive;
	public Sprite selectedPressed;

	public Sprite commonActive;
	public Sprite commonPressed;
	public Sprite commonPassive;

	public Sprite rareActive;
	public Sprite rarePressed;
	public Sprite rarePassive;

	public Sprite legendaryActive;
	public Sprite legendaryPressed;
	public Sprite legendaryPassive;

	public Sprite achievementActive;
	public Sprite achievementPressed;
	public Sprite achievementPassive;

	[Header("Icon Images")]
	[Space(10)]
	public Sprite checkmark;
	public Sprite videoIcon;

	[Header("Slot Elements")]
	[Space(10)]
	public Image themeIcon;
	public Image stateIcon;

	[Header("Slot Graphics")]
	[Space(10)]
	public Sprite inactiveButtonBackground;
	public Sprite rareShine;
	public Sprite legendaryShine;
	public Sprite achievementShine;

	public CalendarSlotTheme[] slotThemes;

	[Space(10)]

	private DateTime _missionDate;

	private bool _isVideoLocked;
	private bool _isTimeLocked;
	private Color _origColor;

	private Rarity _rarity;
	private Button _button;

	private Text _dateText;

	private bool _isSelected;
	public bool IsSelected
	{
		get {
			return _isSelected;
		}

		set
		{
			Image image = GetComponent<Image>();
			SpriteState spriteState = new SpriteState();

			// Selected slots get the selected sprite and a pressed sprite only; false restores the
			// rarity sprites through SetSlotSprites.
			if (value) 
			{
				image.sprite = selectedActive;
				spriteState.pressedSprite = selectedPressed;

				_button.spriteState = spriteState;
			}
			else 
			{
				SetSlotSprites(_rarity);
			}

			_isSelected = value;
		}
	}

	/// <summary>
	/// Reverses the pressed look: children move back up by 2 units and the icons and date return to
	/// white.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		Button button = GetComponent<Button>();

		if (button.interactable) 
		{
			for (var i = 0; i < transform.childCount; i++) 
			{
				var child = transform.GetChild(i);
				child.transform.localPosition = child.transform.localPosition + new Vector3(0, 2, 0);
			}
		}

		if (_button.IsInteractable()) 
		{
			themeIcon.color = new Color(1, 1, 1, 1);
			_dateText.color = new Color(1, 1, 1, 1);
			stateIcon.color = new Color(1, 1, 1, 1);
		}
	}

	/// <summary>
	/// Gives a pressed look while interactable: children shift down by 2 units and the icons and
	/// date dim to half grey.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		Button button = GetComponent<Button>();

		if (button.IsInteractable()) 
		{
			for (var i = 0; i < transform.childCount; i++) 
			{
				var child = transform.GetChild(i);
				child.transform.localPosition = child.transform.localPosition - new Vector3(0, 2, 0);
			}
		}

		if (_button.IsInteractable()) 
		{
			themeIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
			_dateText.color = new Color(0.5f, 0.5f, 0.5f, 1);
			stateIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}

	public void InitSlot(DateTime date)
	{
		_button = GetComponent<Button>();
		_missionDate = date;

		_dateText = gameObject.GetComponentInChildren<Text>();

		_dateText.text = date.Day.ToString();

		// Get mission data for the date
		Serializer.Mission missionData = SingletonBase<GameManager>.Instance.GetDailyMission(date);

		DateTime now = SingletonBase<GameManager>.Instance.today;

		// Only day numbers are compared, which matches the controller building cells for the
		// current month alone.
		bool isTimeLocked = (_missionDate.Day > now.Day);

		// Cache the rarity
		_rarity = missionData.rarity;

		// Set a corresponding state border
		SetSlotSprites(missionData.rarity);

		// SetSlotSprites needs _button already cached, and SetSlotState may then disable that
		// button for future days.
		SetSlotState(missionData);

		SetSlotOnClickListener();

		if (isTimeLocked)
		{
			_button.interactable = false;
			_dateText.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}

	private void SetSlotSprites(Rarity rarity)
	{
		Image image = GetComponent<Image>();
		SpriteState spriteState = new SpriteState();

		switch (rarity) {

		case Rarity.Common:
			image.sprite = commonActive;
			spriteState.pressedSprite = commonPressed;
			spriteState.disabledSprite = commonPassive;
			break;

		case Rarity.Rare:
			image.sprite = rareActive;
			spriteState.pressedSprite = rarePressed;
			spriteState.disabledSprite = rarePassive;
			break;

		case Rarity.Legendary:
			image.sprite = legendaryActive;
			spriteState.pressedSprite = legendaryPressed;
			spriteState.disabledSprite = legendaryPassive;
			break;

		case Rarity.Achievement:
			image.sprite = achievementActive;
			spriteState.pressedSprite = achievementPressed;
			spriteState.disabledSprite = achievementPassive;
			break;

		// Boss missions reuse the legendary sprites. Any other rarity keeps the current image but
		// still gets an empty sprite state.
		case Rarity.Boss:
			image.sprite = legendaryActive;
			spriteState.pressedSprite = legendaryPressed;
			spriteState.disabledSprite = legendaryPassive;
			break;
		}

		_button.spriteState = spriteState;
	}

	private void SetSlotState(Serializer.Mission mission)
	{
		// Set Theme icon
		DateTime now = SingletonBase<GameManager>.Instance.today;

		// The first matching theme wins; without a match, the prefab's icon stays.
		for (int i = 0; i < slotThemes.Length; i++)
		{
			if (mission.missionTheme == slotThemes[i].missionTheme)
			{
				themeIcon.sprite = slotThemes[i].themeIcon;
				break;
			}
		}

		if (_missionDate.Day <= now.Day) // current and previous days
		{
			Serializer.PlayerDataObject data = SingletonBase<GameManager>.Instance.PlayerData;

			// Completed missions, matched by dayOffset, get a checkmark first. Missions unlocked
			// by id hide the icon. Other past days get the video icon and the video lock, and
			// today hides the icon.
			if (data.completedDailyMissions.Contains(mission.dayOffset))
			{
				stateIcon.sprite = checkmark;
			}
			else if (data.unlockedDailyMissions.Contains(mission.id))
			{
				stateIcon.gameObject.SetActive(false);
			}
			else
			{
				if (_missionDate.Day < now.Day)
				{
					stateIcon.sprite = videoIcon;

					_isVideoLocked = true;
				}
				else
				{
					stateIcon.gameObject.SetActive(false);
				}
			}

			stateIcon.SetNativeSize();
		}
		else // future days
		{
			themeIcon.color = new Color(0.2f, 0.2f, 0.2f, 1f);

			_isTimeLocked = true;

			stateIcon.gameObject.SetActive(false);
			_button.interactable = false;
		}
	}

	private void SetSlotOnClickListener()
	{
		Button button = GetComponent<Button>();

		// On click, open card up if the mission is not locked 
		button.onClick.AddListener(() => OnClickSlot());
	}

	public void OnClickSlot()
	{
		// The video lock is checked first, so a locked past day never opens the card directly.
		if (_isVideoLocked)
		{
			var menuHandler = GetComponentInParent<MenuHandler>();
        
			Popup popUp = menuHandler.GetPopup(Utils.Popups.UnlockDailyMission);
			Popup.BtnDelegate hidePopUp = () => popUp.Hide();
			Popup.BtnDelegate buttonCallback = () => 
			{
				popUp.Hide();

				// The slot registers itself as pending before the video so the controller can
				// refresh it once the unlock is resolved.
				GetComponentInParent<CalendarController>().SetPendingDailyMission(
					SingletonBase<GameManager>.Instance.GetDailyMission(_missionDate).id, this );

				SingletonBase<SuperSonicHelper>.Instance.ShowRewardedVideo(Utils.AdRewardType.UnlockDailyMission, "UnlockDailyMission");
			}; 

			popUp.Init(msg: SingletonBase<LocalizationManager>.Instance.GetString("watch_a_video_to_unlock"), callback: buttonCallback, onHide: hidePopUp);

			menuHandler.ShowPopup(popUp);
		}
		else
		{
			// A time-locked slot still becomes the selected slot but opens no card.
			if (!_isTimeLocked)
			{
				DailyMissionCard dailyMissionCard = GetComponentInParent<CalendarController>().dailyMissionCard;

				dailyMissionCard.OpenDailyMissionCard(SingletonBase<GameManager>.Instance.GetDailyMission(_missionDate));
				// Stored so that a rebuilt calendar reselects this day.
				SingletonBase<GameManager>.Instance.selectedDailyMission = _missionDate.Day;
			}

			GetComponentInParent<CalendarController>().SelectedSlot = this;
		}
	}

	public void RefreshSlot()
	{
		Serializer.Mission missionData = SingletonBase<GameManager>.Instance.GetDailyMission(_missionDate);
		// Acts only once the mission is in the unlocked list; it then drops the video lock and
		// replays the click so the card opens.
		if (SingletonBase<GameManager>.Instance.PlayerData.unlockedDailyMissions.Contains(missionData.id))
		{
			_isVideoLocked = false;
			stateIcon.gameObject.SetActive(false);
			OnClickSlot();
		}
	}
}
