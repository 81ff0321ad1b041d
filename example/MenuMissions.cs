using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission screens of the menu: the stadium ring (MissionPoolMenu) with its unlock and play
/// buttons, the mission list of a stadium (MissionMenu) with its ring of cards and the normal and
/// hardcore buttons, the superstar stadium, and the calendar of daily missions with its day slots,
/// the selected-day frame, the mission card and the featured replay card.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildMissionScreens(Transform canvas, MenuHandler handler)
	{
		// Prefab assets of these screens: outside the canvas, never active themselves.
		GameObject prefabs = Ui.Obj("MissionPrefabs", null);
		prefabs.SetActive(false);

		handler.missionMenuObj = BuildStadiums(canvas);
		handler.missionSelectionMenuObj = BuildMissionList(canvas, prefabs.transform);
		handler.superstarStadiumMenuObj = BuildSuperstarStadium(canvas);
		handler.calendarMenuObj = BuildCalendar(canvas, prefabs.transform);
	}

	// The ring takes one "Menus/Pool..." prefab per stadium; the buttons follow the selected one.
	static GameObject BuildStadiums(Transform canvas)
	{
		MissionPoolMenu menu = Ui.Screen<MissionPoolMenu>("MissionPoolMenu", canvas);
		Transform t = menu.transform;
		menu.titleText = Label("Title", t, "stadiums");
		menu.keyText = Ui.Text("Keys", t, "0");
		menu.ringView = Ui.Rect("Ring", t).AddComponent<MissionPoolRingView>();
		Ui.Button<SoundButton>("Previous", t, menu.ringView, "MovePrevious");
		Ui.Button<SoundButton>("Next", t, menu.ringView, "MoveNext");

		menu.playButton = Ui.Button<SoundButton>("Play", t, menu, "EnterSelectedMissionPool");
		Localize(menu.playButton, "play");
		menu.playButtonMiddle = Ui.Image("PlayMiddle", t).gameObject;
		menu.unlockButton = Ui.Button<SoundButton>("Unlock", t, menu, "UnlockSelectedMissionPool");
		Localize(menu.unlockButton, "unlock");
		menu.unlockButtonPriceLabel = Ui.Text("Price", menu.unlockButton.transform);
		menu.unlockButtonMiddle = Ui.Image("UnlockMiddle", t).gameObject;
		menu.lockedInfo = Label("LockedInfo", t, "unlock_stadium_with_keys").gameObject;
		menu.unlockPriceLabel = Ui.Text("Price", menu.lockedInfo.transform);

		Ui.Button<SoundButton>("Shop", t, menu, "IAPOnClick");
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	// The cards are children of the ring, which is the transform MissionMenu flips between the
	// normal and hardcore sets.
	static GameObject BuildMissionList(Transform canvas, Transform prefabs)
	{
		MissionMenu menu = Ui.Screen<MissionMenu>("MissionMenu", canvas);
		Transform t = menu.transform;
		menu.titleText = Ui.Text("Title", t);
		menu.coinText = Ui.Text("Coins", t);
		menu.coinText.gameObject.AddComponent<PlayerDataLabel>();
		menu.keyText = Ui.Text("Keys", t, "0");
		menu.normalModeButton = Ui.Button<SoundButton>("Normal", t, menu, "showNormalMissions");
		menu.hardcoreModeButton = Ui.Button<SoundButton>("Hardcore", t, menu, "showHardcoreMissions");
		Localize(menu.normalModeButton, "normal");
		Localize(menu.hardcoreModeButton, "hardcore");

		MissionRingView ring = Ui.Rect("Missions", t).AddComponent<MissionRingView>();
		ring.missionCardPrefab = MissionCardPrefab(prefabs);
		menu.scrollViewMissions = ring.transform;
		Ui.Button<SoundButton>("Previous", t, ring, "MovePrevious");
		Ui.Button<SoundButton>("Next", t, ring, "MoveNext");

		Ui.Button<SoundButton>("Shop", t, menu, "IAPOnClick");
		Button back = Ui.Button<SoundButton>("Back", t, null, null);
		MissionMenuButton backButton = back.gameObject.AddComponent<MissionMenuButton>();
		backButton.isBackButton = true;
		back.onClick.AddPersistentListener(backButton, "Transition");
		return menu.gameObject;
	}

	// A card of the ring, with the parts MissionRingView fills and shows by name.
	static GameObject MissionCardPrefab(Transform prefabs)
	{
		GameObject card = Ui.Image("MissionCard", prefabs).gameObject;
		card.AddComponent<Button>();
		Transform t = card.transform;
		Ui.Text("Number", t);
		Ui.Text("Title", t);
		Ui.Text("Description", t);
		Ui.Text("Reward", t);
		Ui.Text("KeyReward", t);
		Ui.Image("Epic", t);
		Ui.Image("Hardcore", t);
		Ui.Image("Completed", t);
		Label("Lock", t, "locked");
		Localize(Ui.Button<SoundButton>("PlayButton", t, null, null), "play");
		Localize(Ui.Button<SoundButton>("Skip", t, null, null), "skip_mission");
		return card;
	}

	static GameObject BuildSuperstarStadium(Transform canvas)
	{
		SuperstarStadiumMenu menu = Ui.Screen<SuperstarStadiumMenu>("SuperstarStadiumMenu", canvas);
		Transform t = menu.transform;
		Label("Title", t, "superstar_stadium");
		Label("Subtitle", t, "play_todays_superstar_mission");
		GameObject calendar = NavButton("Calendar", t, Utils.Menus.Calendar, false);
		Localize(calendar.GetComponent<Button>(), "calendar");
		// Today's day of the month on the calendar's icon.
		Ui.Text("Date", calendar.transform).gameObject.AddComponent<DateLabel>();
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	// The controller lays its day slots out under itself in a 6 by 7 grid; a day's slot opens the
	// mission card, or the video popup for a missed day.
	static GameObject BuildCalendar(Transform canvas, Transform prefabs)
	{
		CalendarMenu menu = Ui.Screen<CalendarMenu>("CalendarMenu", canvas);
		Transform t = menu.transform;
		CalendarController calendar = Ui.Rect("Calendar", t).AddComponent<CalendarController>();
		calendar.monthText = Ui.Text("Month", t);
		calendar.slotsOffSet = new Vector2(-270f, 200f);
		calendar.slotPadding = new Vector2(90f, 80f);
		calendar.disabledSlotPrefab = Ui.Image("DisabledSlot", prefabs).gameObject;
		calendar.calendarSlotPrefab = CalendarSlotPrefab(prefabs);

		calendar.selectedSlotFrame = Ui.Image("SelectedSlot", t).gameObject.AddComponent<SelectedSlot>();
		calendar.selectedSlotFrame.spawnEasing = Ease();
		calendar.dailyMissionCard = DailyMissionCard(t);
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	static GameObject CalendarSlotPrefab(Transform prefabs)
	{
		GameObject go = Ui.Image("CalendarSlot", prefabs).gameObject;
		go.AddComponent<Button>();
		go.AddComponent<DayName>();
		CalendarSlot slot = go.AddComponent<CalendarSlot>();
		Ui.Text("Date", go.transform);
		slot.themeIcon = Ui.Image("ThemeIcon", go.transform);
		slot.stateIcon = Ui.Image("StateIcon", go.transform);
		slot.slotThemes = new CalendarSlotTheme[] { new CalendarSlotTheme { themeIcon = LoadSprite("calendar_theme_default") } };

		slot.selectedActive = LoadSprite("calendar_selected_active");
		slot.selectedPressed = LoadSprite("calendar_selected_pressed");
		slot.commonActive = LoadSprite("calendar_common_active");
		slot.commonPressed = LoadSprite("calendar_common_pressed");
		slot.commonPassive = LoadSprite("calendar_common_passive");
		slot.rareActive = LoadSprite("calendar_rare_active");
		slot.rarePressed = LoadSprite("calendar_rare_pressed");
		slot.rarePassive = LoadSprite("calendar_rare_passive");
		slot.legendaryActive = LoadSprite("calendar_legendary_active");
		slot.legendaryPressed = LoadSprite("calendar_legendary_pressed");
		slot.legendaryPassive = LoadSprite("calendar_legendary_passive");
		slot.achievementActive = LoadSprite("calendar_achievement_active");
		slot.achievementPressed = LoadSprite("calendar_achievement_pressed");
		slot.achievementPassive = LoadSprite("calendar_achievement_passive");
		slot.checkmark = LoadSprite("calendar_checkmark");
		slot.videoIcon = LoadSprite("calendar_video");
		return go;
	}

	// The card scales in over a faded background; its replay card slides in beside it when the
	// mission has a featured replay.
	static DailyMissionCard DailyMissionCard(Transform parent)
	{
		DailyMissionCard card = Ui.Rect("DailyMissionCard", parent).AddComponent<DailyMissionCard>();
		Transform t = card.transform;
		card.fadeBackground = Plain("FadeBackground", t, card, "CloseDailyMissionCard").GetComponent<Image>();
		card.fadeEasingCurve = Ease();
		card.fadeEasingSpeed = 4f;
		card.cardEasingCurve = Ease();
		card.cardEasingSpeed = 4f;
		card.cardThemes = new DailyMissionCardTheme[]
		{
			new DailyMissionCardTheme { cardBackground = LoadSprite("daily_card"), epicCardBackground = LoadSprite("daily_card_epic") }
		};
		card.rareBorder = LoadSprite("daily_card_border_rare");
		card.legendaryBorder = LoadSprite("daily_card_border_legendary");
		card.achievementBorder = LoadSprite("daily_card_border_achievement");

		GameObject cardObject = Ui.Rect("Card", t);
		Transform c = cardObject.transform;
		card.cardObject = cardObject;
		card.cardBackground = Ui.Image("Background", c);
		card.borderIcon = Ui.Image("Border", c);
		card.achievementIcon = Ui.Image("AchievementIcon", c);
		card.title = Ui.Text("Title", c);
		card.description = Ui.Text("Description", c);
		card.prize = Ui.Text("Prize", c);
		card.playButton = Ui.Button<SoundButton>("Play", c, card, "PlayMission");
		Localize(card.playButton, "play");
		Ui.Button<SoundButton>("Close", c, card, "CloseDailyMissionCard");
		cardObject.SetActive(false);

		ReplayCard replay = Ui.Rect("ReplayCard", parent).AddComponent<ReplayCard>();
		replay.transform.localScale = Vector3.zero;
		replay.movementEase = Ease();
		replay.easeSpeed = 2f;
		replay.endPos = new Vector3(360f, 0f, 0f);
		replay.viralityRatio = Ease();
		Ui.Rect("Thumbnail", replay.transform).AddComponent<RawImage>();
		Ui.Button<SoundButton>("PlayReplay", replay.transform, null, null);
		card.replayCard = replay;
		return card;
	}

	// A button's label shows the string of the key.
	static void Localize(Button button, string key)
	{
		button.GetComponentInChildren<Text>(true).gameObject.AddComponent<LocalizedLabel>().localizationKey = key;
	}

	static AnimationCurve Ease()
	{
		return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
	}

	static Sprite LoadSprite(string name)
	{
		return Resources.Load<Sprite>("Sprites/" + name);
	}
}

/// <summary>
/// Names a calendar slot after its day ("Day13") once the calendar has filled it in, so a typed
/// command can reach one day; the controller gives every slot the same name.
/// </summary>
public class DayName : MonoBehaviour
{
	void Start()
	{
		name = "Day" + GetComponentInChildren<Text>().text;
	}
}
