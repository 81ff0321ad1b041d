/*
 * Builds the menu canvas, whose MenuHandler gets every screen object and popup template it
 * switches between. BuildCanvas first creates the canvas and an inactive holder for templates. It
 * then builds this part's screens, the coin counter and the popups, and finally passes the same
 * canvas and handler to the car selection, economy, mission and multiplayer builders. Buttons are
 * tied to their handlers by the method's name as a string, so renaming a handler method means
 * changing that string too. Label, NavButton and Plain are small builders that the other MenuScene
 * parts also call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Canvas" of the "Menu" scene: the MenuHandler with the coin counter and its flying coins,
/// the main menu with its bobblehead, the mode selection, settings, statistics and casino screens,
/// and every popup prefab the handler instantiates. The screens of the other parts are added by
/// their own builders.
/// </summary>
public static partial class MenuScene
{
	static partial void BuildCanvas()
	{
		GameObject canvasObj = Ui.Rect("Canvas", null);
		canvasObj.AddComponent<Canvas>();
		MenuHandler handler = canvasObj.AddComponent<MenuHandler>();
		Transform canvas = canvasObj.transform;

		// Prefab assets of the scene: outside the canvas, never active themselves.
		GameObject prefabs = Ui.Obj("MenuPrefabs", null);
		// A child keeps its own active flag while the holder's inactivity stops it from running or
		// rendering, so the templates built under it stay dormant until cloned.
		prefabs.SetActive(false);

		handler.mainMenuObj = BuildMainMenu(canvas);
		// One builder serves both mode selection screens; the bool only decides which buttons are
		// added.
		handler.modeSelectionMenuObj = BuildModeSelection("ModeSelectionMenu", canvas, true);
		handler.modeSelection2PMenuObj = BuildModeSelection("ModeSelection2PMenu", canvas, false);
		// Settings and casino differ only in the component type; each gets just a title and a back
		// button here.
		handler.settingsMenuObj = BuildPlainScreen<MenuScreenBase>("SettingsMenu", canvas, "settings");
		// Statistics is the only screen of this part that needs the holder, for its row tile and
		// screenshot templates.
		handler.statisticsMenuObj = BuildStatistics(canvas, prefabs.transform);
		handler.casinoMenuObj = BuildPlainScreen<CasinoMenu>("CasinoMenu", canvas, "casino");
		BuildCoinCounter(canvas, handler);
		BuildPopups(prefabs.transform, handler);

		// These are partial methods; C# drops a call whose method has no implementing declaration,
		// and the handler fields it would set then stay unset.
		BuildCarSelection(canvas, handler);
		BuildEconomyScreens(canvas, handler);
		BuildMissionScreens(canvas, handler);
		BuildMultiplayerScreens(canvas, handler);
	}

	static GameObject BuildMainMenu(Transform canvas)
	{
		MainMenu menu = Ui.Screen<MainMenu>("MainMenu", canvas);
		Transform t = menu.transform;
		menu.logo = Ui.Image("Logo", t).gameObject;

		Transform play = Ui.Rect("PlayButtons", t).transform;
		// MainMenu keeps the GameObject of each play button, not the Button component.
		menu.singlePlayerButton = Ui.Button<SoundButton>("1P", play, menu, "OnClick1P").gameObject;
		menu.twoPlayerButton = Ui.Button<SoundButton>("2P", play, menu, "OnClick2P").gameObject;
		menu.onlineButton = Ui.Button<SoundButton>("Multiplayer", play, menu, "OnClickMultiplayer").gameObject;

		// Only the stadium button's transform is kept, as the parent of the two daily mission
		// guides.
		Transform stadium = Ui.Button<SoundButton>("SuperstarStadium", t, menu, "OnClickSuperstarStadium").transform;
		menu.dailyMissionGuide = Guide("DailyMissionGuide", stadium, "guide_daily_mission");
		menu.dailyMissionFirstTimeGuide = Guide("DailyMissionFirstTimeGuide", stadium, "guide_daily_mission_first_time");
		// The prize machine button navigates through MenuButton instead of calling MainMenu, and
		// its highlight and guide start inactive as its children.
		menu.casinoButton = NavButton("PrizeMachine", t, Utils.Menus.PrizeMachine, false);
		menu.casinoButtonHighlight = Ui.Image("Highlight", menu.casinoButton.transform).gameObject;
		menu.casinoButtonHighlight.SetActive(false);
		menu.prizeMachineGuide = Guide("PrizeMachineGuide", menu.casinoButton.transform, "guide_prize_machine");
		menu.inventoryButton = Ui.Button<SoundButton>("Garage", t, menu, "OnClickInventory").gameObject;
		menu.garageGuide = Guide("GarageGuide", menu.inventoryButton.transform, "guide_garage");
		// Shop calls MainMenu's IAPOnClick, and no field keeps a reference to it.
		Ui.Button<SoundButton>("Shop", t, menu, "IAPOnClick");

		GameObject bottom = Ui.Rect("BottomBar", t);
		menu.animatedFromBottom = bottom.GetComponent<RectTransform>();
		menu.statsButton = NavButton("Statistics", bottom.transform, Utils.Menus.Statistics, false);
		menu.settingsButton = NavButton("Settings", bottom.transform, Utils.Menus.Settings, false);
		Ui.Button<SoundButton>("Achievements", bottom.transform, menu, "OnClickAchievements");
		GameObject social = Ui.Rect("SocialMedia", bottom.transform);
		MenuSlider slider = social.AddComponent<MenuSlider>();
		// The dropdown button sits in the bottom bar beside the SocialMedia panel, not inside it,
		// and calls the slider's Toggle on the panel that holds the three social buttons.
		menu.socialMediaDropDownButton = Ui.Button<SoundButton>("SocialMediaButton", bottom.transform, slider, "Toggle").gameObject;
		Ui.Button<SoundButton>("Facebook", social.transform, menu, "OnClickFacebook");
		Ui.Button<SoundButton>("Everyplay", social.transform, menu, "OnClickEveryplay");
		Ui.Button<SoundButton>("MoreGames", social.transform, menu, "OnClickMoreGames");

		menu.bobblehead = BuildBobblehead(t);
		return menu.gameObject;
	}

	// A hint over a main menu button; MainMenu turns it on when it applies.
	static GameObject Guide(string name, Transform parent, string key)
	{
		// A guide is a localized label that is created inactive; the caller stores it in a
		// MainMenu field.
		GameObject guide = Label(name, parent, key).gameObject;
		guide.SetActive(false);
		return guide;
	}

	static Text Label(string name, Transform parent, string key)
	{
		Text text = Ui.Text(name, parent);
		text.gameObject.AddComponent<LocalizedLabel>().localizationKey = key;
		return text;
	}

	// A button that goes to a screen, or back, through the screen it is on.
	static GameObject NavButton(string name, Transform parent, Utils.Menus target, bool back)
	{
		// No handler is given to Ui.Button here; the click goes only to MenuButton.Transition,
		// which reads the targetMenu and isBackButton set just below. Back buttons pass
		// Utils.Menus.Null with back true.
		Button button = Ui.Button<SoundButton>(name, parent, null, null);
		MenuButton menuButton = button.gameObject.AddComponent<MenuButton>();
		menuButton.targetMenu = target;
		menuButton.isBackButton = back;
		button.onClick.AddPersistentListener(menuButton, "Transition");
		return button.gameObject;
	}

	// A button with no label of its own.
	static Button Plain(string name, Transform parent, Object target, string method)
	{
		GameObject go = Ui.Image(name, parent).gameObject;
		Button button = go.AddComponent<Button>();
		// With a null target no listener is added; the popup and info dialog buttons are built
		// this way.
		if (target != null)
		{
			button.onClick.AddPersistentListener(target, method);
		}
		return button;
	}

	static BobbleheadController BuildBobblehead(Transform parent)
	{
		GameObject root = Ui.Rect("Bobblehead", parent);
		BobbleheadController bobblehead = root.AddComponent<BobbleheadController>();
		bobblehead.rotationPoint = Ui.Rect("RotationPoint", root.transform);
		Transform body = bobblehead.rotationPoint.transform;
		bobblehead.torso = Ui.Image("Torso", body).gameObject;
		// The head is a clickable image that calls HeadTouched, and the controller's head field
		// holds the Rigidbody2D added to that same object, not the Button.
		Button head = Plain("Head", body, bobblehead, "HeadTouched");
		bobblehead.head = head.gameObject.AddComponent<Rigidbody2D>();
		bobblehead.handRotationPoint = Ui.Image("Hand", body).gameObject;
		// With both tangents equal to 1, this is a straight line from 0 at time 0 to 1 at time 1,
		// so 0.25 maps to 0.25.
		bobblehead.easingCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
		// Rises from 0 to 1 at the midpoint and falls back to 0 at time 1, so the wobble is
		// largest halfway and zero at both ends.
		bobblehead.wobbleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

		GameObject bubbleObj = Ui.Image("Bubble", root.transform).gameObject;
		BobbleheadBubble bubble = bubbleObj.AddComponent<BobbleheadBubble>();
		bubble.textElement = Ui.Text("Text", bubbleObj.transform);
		Button button1 = Ui.Button<SoundButton>("Button1", bubbleObj.transform, bubble, "Btn1Selected");
		bubble.button1 = button1.gameObject;
		// Passing true lets GetComponentInChildren also find a label that is inactive.
		bubble.button1Text = button1.GetComponentInChildren<Text>(true);
		Button button2 = Ui.Button<SoundButton>("Button2", bubbleObj.transform, bubble, "Btn2Selected");
		bubble.button2 = button2.gameObject;
		bubble.button2Text = button2.GetComponentInChildren<Text>(true);
		// Refresh wires the dismiss button of a dismissable promotion.
		bubble.dismissButton = Ui.Button<SoundButton>("Dismiss", bubbleObj.transform, null, null);
		// Replay is a plain Rect that gets a RawImage and its own Button instead of being built by
		// Ui.Image; clicks on it call ReplayButtonSelected.
		GameObject replay = Ui.Rect("Replay", bubbleObj.transform);
		replay.AddComponent<RawImage>();
		replay.AddComponent<ConstantWiggleMovement>();
		replay.AddComponent<Button>().onClick.AddPersistentListener(bubble, "ReplayButtonSelected");
		bubble.replayImage = replay;
		bubble.replayText = Ui.Text("ReplayTitle", replay.transform);
		bubble.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
		bobblehead.defaultBubble = bubble;

		// The whole bobblehead, bubble included, is built inactive, and only the controller
		// reference leaves this method.
		root.SetActive(false);
		return bobblehead;
	}

	static GameObject BuildModeSelection(string name, Transform canvas, bool onePlayer)
	{
		ModeSelectionMenu menu = Ui.Screen<ModeSelectionMenu>(name, canvas);
		Transform t = menu.transform;
		Label("Title", t, "choose_game_mode");
		Ui.Button<SoundButton>("Classic", t, menu, "OnClickClassic");
		// With onePlayer false the screen holds Title, Classic, Football and Back in that order,
		// with no King of the Hill or Stadiums button.
		if (onePlayer)
		{
			Ui.Button<SoundButton>("KingOfTheHill", t, menu, "OnClickKingOfTheHill");
		}
		Ui.Button<SoundButton>("Football", t, menu, "OnClickFootball");
		if (onePlayer)
		{
			Ui.Button<SoundButton>("Stadiums", t, menu, "OnClickStadiums");
		}
		NavButton("Back", t, Utils.Menus.Null, true);
		return menu.gameObject;
	}

	/// <summary>
	/// The constraint to MenuScreenBase lets both the base screen and CasinoMenu come from this one
	/// builder.
	/// </summary>
	static GameObject BuildPlainScreen<T>(string name, Transform canvas, string titleKey) where T : MenuScreenBase
	{
		T screen = Ui.Screen<T>(name, canvas);
		Label("Title", screen.transform, titleKey);
		NavButton("Back", screen.transform, Utils.Menus.Null, true);
		return screen.gameObject;
	}

	static GameObject BuildStatistics(Transform canvas, Transform prefabs)
	{
		StatisticsMenu menu = Ui.Screen<StatisticsMenu>("StatisticsMenu", canvas);
		Transform t = menu.transform;
		Label("Title", t, "statistics");
		GameObject scroll = Ui.Rect("Scroll", t);
		scroll.AddComponent<ScrollRect>();
		menu.contentGameObject = Ui.Rect("Content", scroll.transform).GetComponent<RectTransform>();
		menu.shareButton = Ui.Button<SoundButton>("Share", t, menu, "ShareButtonOnClick").gameObject;
		NavButton("Back", t, Utils.Menus.Null, true);

		// A row of the list: its value first, then its title, as the menu reads them.
		GameObject tile = Ui.Rect("StatisticsTile", prefabs);
		Ui.Text("Value", tile.transform);
		Ui.Text("Title", tile.transform);
		menu.scrollTilePrefab = tile;

		// The shared image, built away from the menu: its camera and canvas, a header, the rows'
		// left and right halves (tiles as above) and a footer.
		menu.screenshotCamPrefab = Ui.Add<Camera>("ScreenshotCamera", prefabs).gameObject;
		menu.screenshotCanvasPrefab = Ui.Rect("ScreenshotCanvas", prefabs);
		menu.screenshotCanvasPrefab.AddComponent<Canvas>();
		menu.headerTilePrefab = Ui.Image("ScreenshotHeader", prefabs).gameObject;
		// The same tile object is the template for the statistic rows and for both screenshot
		// halves, so changing its children changes all three.
		menu.leftTilePrefab = tile;
		menu.rightTilePrefab = tile;
		menu.footerTilePrefab = Ui.Image("ScreenshotFooter", prefabs).gameObject;
		return menu.gameObject;
	}

	static void BuildCoinCounter(Transform canvas, MenuHandler handler)
	{
		GameObject counter = Ui.Rect("CoinCounter", canvas);
		CoinCounter coinCounter = counter.AddComponent<CoinCounter>();
		Image background = Ui.Image("Background", counter.transform);
		Image coin = Ui.Image("CoinImage", counter.transform);
		CoinAnimation coinAnimation = coin.gameObject.AddComponent<CoinAnimation>();
		// The scale is 1 at the start and end and dips to 0 at the midpoint; with flat tangents an
		// input of 0.25 gives 0.5.
		coinAnimation.scaleEasing = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f), new Keyframe(1f, 1f));
		coinAnimation.isAnimating = false;
		Text coins = Ui.Text("Coins", counter.transform, "0");
		CoinCounterAnimation animation = coins.gameObject.AddComponent<CoinCounterAnimation>();
		Text plusCoins = Ui.Text("PlusCoins", counter.transform);
		plusCoins.gameObject.AddComponent<ShowCoinUpdate>();
		// PlusCoins starts hidden; it carries ShowCoinUpdate, and CoinCounterAnimation holds it as
		// plusCoinsText.
		plusCoins.gameObject.SetActive(false);
		Button buy = Ui.Button<SoundButton>("BuyCoins", counter.transform, coinCounter, "OnClickIap");
		GameObject flyingCoins = Ui.Rect("FlyingCoins", counter.transform);
		flyingCoins.AddComponent<ParticleAttraction>();

		// The wiring comes only after every child exists, because the animation points at the plus
		// text, flying coins, coin image, background and buy button.
		animation.plusCoinsText = plusCoins;
		animation._flyingCoins = flyingCoins.transform;
		animation.coinImage = coin.transform;
		animation.bg = background.rectTransform;
		animation.IAPButton = buy.transform;
		// The handler gets the counter that was built on the canvas, not under the holder, and as
		// updater it gets the Coins text that carries CoinCounterAnimation.
		handler.coinCounterPrefab = counter;
		handler.coinCounterUpdater = coins.gameObject;
		handler.flyingCoinsParticlesSystem = flyingCoins;
	}

	static void BuildPopups(Transform prefabs, MenuHandler handler)
	{
		// Every popup here uses PopupPrefab's layout. Only DailyChallengeRewardPopup and
		// RateUsPopup pass true, which puts Text1 and Text2 inside their two buttons as labels.
		handler.saleIapPopupPrefab = PopupPrefab("SaleIapPopup", prefabs, false).gameObject;
		handler.infoPopupPrefab = PopupPrefab("InfoPopup", prefabs, false).gameObject;
		handler.freeGiftPopupPrefab = PopupPrefab("FreeGiftPopup", prefabs, false).gameObject;
		handler.noCoinsPopUpPrefab = PopupPrefab("NoCoinsPopup", prefabs, false).gameObject;
		handler.zeroWinChancePopupPrefab = PopupPrefab("ZeroWinChancePopup", prefabs, false).gameObject;
		handler.winPopUpPrefab = PopupPrefab("WinPopup", prefabs, false).gameObject;
		handler.notifyPopoupPrefab = PopupPrefab("NotifyPopup", prefabs, false).gameObject;
		handler.textWithCoinShowerPopuPrefab = PopupPrefab("TextWithCoinShowerPopup", prefabs, false).gameObject;
		handler.ImageWithDescriptionPopupPrefab = PopupPrefab("ImageWithDescriptionPopup", prefabs, false).gameObject;
		handler.itemUnlockedPopup = PopupPrefab("ItemUnlockedPopup", prefabs, false).gameObject;
		handler.skipMissionPopup = PopupPrefab("SkipMissionPopup", prefabs, false).gameObject;
		handler.iapPopupPrefab = PopupPrefab("IapPopup", prefabs, false).gameObject;
		handler.dailyChallengeRewardPopupPrefab = PopupPrefab("DailyChallengeRewardPopup", prefabs, true).gameObject;
		handler.updateAvailablePrefab = PopupPrefab("UpdateAvailablePopup", prefabs, false).gameObject;
		handler.daSportsCrossPromoPrefab = PopupPrefab("CrossPromoPopup", prefabs, false).gameObject;
		handler.rateUsPrefab = PopupPrefab("RateUsPopup", prefabs, true).gameObject;
		handler.unlockDailyMissionPrefab = PopupPrefab("UnlockDailyMissionPopup", prefabs, false).gameObject;
		handler.noBoltsPopupPrefab = PopupPrefab("NoBoltsPopup", prefabs, false).gameObject;
		handler.ReplaysNotAvailablePrefab = PopupPrefab("ReplaysNotAvailablePopup", prefabs, false).gameObject;
		handler.PrizeMachineWinPrefab = PopupPrefab("PrizeMachineWinPopup", prefabs, false).gameObject;
		// The gift and daily reward popups have their own builders; the gift one still starts from
		// the shared layout.
		handler.giftPopupPrefab = GiftPopupPrefab(prefabs);
		handler.dailyRewardPopUpPrefab = DailyRewardPopupPrefab(prefabs);
	}

	/// <summary>
	/// The popup layout Popup.Init fills: a title, a description, three texts, two images and two
	/// buttons; with buttonTexts the first two texts are the buttons' labels.
	/// </summary>
	static Popup PopupPrefab(string name, Transform prefabs, bool buttonTexts)
	{
		GameObject go = Ui.Prefab(name, prefabs);
		go.AddComponent<Canvas>();
		Popup popup = go.AddComponent<Popup>();
		Transform t = go.transform;
		popup.titleObj = Ui.Text("Title", t).gameObject;
		popup.descriptionObj = Ui.Text("Description", t).gameObject;
		popup.imageObj = Ui.Image("Image", t).gameObject;
		popup.image2Obj = Ui.Image("Image2", t).gameObject;
		// The buttons are made before the extra texts because Text1 and Text2 may be parented to
		// them; built later, the next two lines would read a null button.
		popup.button1Obj = Plain("Button1", t, null, null).gameObject;
		popup.button2Obj = Plain("Button2", t, null, null).gameObject;
		popup.extraText1 = Ui.Text("Text1", buttonTexts ? popup.button1Obj.transform : t).gameObject;
		popup.extraText2 = Ui.Text("Text2", buttonTexts ? popup.button2Obj.transform : t).gameObject;
		// Text3 always stays directly on the popup.
		popup.extraText3 = Ui.Text("Text3", t).gameObject;
		return popup;
	}

	// The gift stays wrapped until its button is pressed; then the item, its name and the
	// collect button show.
	static GameObject GiftPopupPrefab(Transform prefabs)
	{
		Popup popup = PopupPrefab("GiftPopup", prefabs, false);
		GiftPopup gift = popup.gameObject.AddComponent<GiftPopup>();
		gift.giftButton = Plain("GiftButton", popup.transform, gift, "GiftButtonSelected").gameObject;
		gift.particles = Ui.Rect("Particles", popup.transform);
		gift.particles.AddComponent<ParticleSystem>();
		gift.particles.SetActive(false);
		// The hidden extraText1 and button1Obj are the shared layout's Text1 and Button1; Button2,
		// Image2, Text2 and Text3 stay visible.
		popup.imageObj.SetActive(false);
		popup.extraText1.SetActive(false);
		popup.button1Obj.SetActive(false);
		return popup.gameObject;
	}

	static GameObject DailyRewardPopupPrefab(Transform prefabs)
	{
		GameObject go = Ui.Prefab("DailyRewardPopup", prefabs);
		go.AddComponent<Canvas>();
		DailyRewardPopup popup = go.AddComponent<DailyRewardPopup>();
		Transform t = go.transform;
		Label("Title", t, "claim_daily_prize");
		// ImageArea is a label-less button over the popup that calls OnClickImageArea.
		Plain("ImageArea", t, popup, "OnClickImageArea");
		popup.firstSetOfDaysPanel = DaysPanel("FirstDays", t);
		popup.nextSetOfDaysPanel = DaysPanel("NextDays", t);
		popup.nextSetOfDaysAnimatedPanel = DaysPanel("NextDaysSlidingIn", t);
		// The sliding copy starts 455 units to the right of where the other two panels sit.
		popup.nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(455f, 0f);

		// One light and one sparkle per day cell.
		Transform lights = Ui.Rect("Lights", t).transform;
		// Five entries, at indices 0 to 4, one per day cell of DaysPanel. Names count from 1 to
		// match Day1 to Day5, so index 2 is SpinLight3 and Sparkles3.
		popup.spinLights = new GameObject[5];
		popup.sparkles = new ParticleSystem[5];
		for (int i = 0; i < 5; i++)
		{
			popup.spinLights[i] = Ui.Image("SpinLight" + (i + 1), lights).gameObject;
			popup.sparkles[i] = Ui.Rect("Sparkles" + (i + 1), lights).AddComponent<ParticleSystem>();
		}

		// Only the container is stored, not its Label text.
		popup.timeUntilRewardObj = Ui.Rect("TimeUntilReward", t);
		Ui.Text("Label", popup.timeUntilRewardObj.transform);
		popup.spinButton = Ui.Button<SoundButton>("Spin", t, popup, "OnClickCasino").gameObject;
		popup.closeButton = Plain("Close", t, popup, "OnClickExit").gameObject;
		popup.exclamationBubble = Label("ExclamationBubble", t, "receive_bolts_from_prize_machine").gameObject;
		popup.exclamationBubble.AddComponent<Animator>();

		// Resources.Load returns null for a missing path, so a misnamed sprite leaves its field
		// null instead of failing here.
		popup.bgPastDay = Resources.Load<Sprite>("Sprites/daily_reward_past_day");
		popup.bgCurrentDay = Resources.Load<Sprite>("Sprites/daily_reward_current_day");
		popup.bgFutureDay = Resources.Load<Sprite>("Sprites/daily_reward_future_day");
		popup.underGlowCurrentDay = Resources.Load<Sprite>("Sprites/daily_reward_glow");
		popup.boltReward = Resources.Load<Sprite>("Sprites/bolts");
		return go;
	}

	// Five day cells, Day1 to Day5, each with the images and labels the popup sets.
	static GameObject DaysPanel(string name, Transform parent)
	{
		GameObject panel = Ui.Rect(name, parent);
		panel.AddComponent<Animator>();
		// Cells are numbered 1 to 5, and each holds the same five children in the same order,
		// matching the popup's five lights and sparkles.
		for (int i = 1; i <= 5; i++)
		{
			Transform day = Ui.Rect("Day" + i, panel.transform).transform;
			Ui.Image("BaseImage", day);
			Ui.Image("Glow", day);
			Ui.Image("CheckMark", day);
			Ui.Text("DayLabel", day);
			Ui.Text("RewardLabel", day);
		}
		return panel;
	}
}
