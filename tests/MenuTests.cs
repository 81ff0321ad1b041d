/*
 * Drives the menu scene the way a player would and then checks the menu handler's current screen,
 * its popups and the save data. Input goes by object path through the player harness: clicks and
 * Escape key presses. Each input is followed by a set number of frames, so that the screen
 * animations have run before the next check. MenuTest supplies these shared helpers. Handler and
 * Gman are looked up on every read, so they still work after a scene reload. Each MenuTests case
 * calls StartGame first and then steps through the screens.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// What the menu tests share: the handler of the "Canvas", typed input, and reading the screen.
/// </summary>
public abstract class MenuTest : EngineTest
{
	// A screen's Show and Hide animations end a few frames after they start.
	protected const int TransitionFrames = 12;

	/// <summary>
	/// Finds the object named "Canvas" on every read, so after SceneManager.LoadScene it returns
	/// the new scene's handler rather than the one from the previous load.
	/// </summary>
	protected static MenuHandler Handler
	{
		// GameObject.Find returns null when nothing matches, so calling GetComponent here throws
		// if no Canvas is present.
		get { return GameObject.Find("Canvas").GetComponent<MenuHandler>(); }
	}

	protected static GameManager Gman
	{
		get { return GameManager.Instance; }
	}

	/// <summary>
	/// Sends a "click" command for the path and then advances the given number of frames. A path
	/// may be a bare object name such as "1P", as well as a full path.
	/// </summary>
	protected static void Click(string path, int frames = TransitionFrames)
	{
		Player.Execute("click " + path);
		Player.RunFrames(frames);
	}

	/// <summary>
	/// The Escape key press is the menu's back action. It pops a screen, closes the top popup, or
	/// puts up the quit prompt on the main menu.
	/// </summary>
	protected static void Back(int frames = TransitionFrames)
	{
		Player.Execute("key Escape");
		Player.RunFrames(frames);
	}

	/// <summary>
	/// Fails with a message that names the path instead of throwing a NullReferenceException when
	/// the object is missing. The object must carry a Text component.
	/// </summary>
	protected static string TextOf(string path)
	{
		GameObject go = Player.FindPath(path);
		Assert.True(go != null, "no active object " + path);
		return go.GetComponent<Text>().text;
	}

	protected static bool Shown(string path)
	{
		// A path is treated as shown exactly when FindPath resolves it to an object.
		return Player.FindPath(path) != null;
	}

	/// <summary>
	/// Expected strings are resolved through the localization table, so the assertions do not
	/// depend on the current language.
	/// </summary>
	protected static string Str(string key)
	{
		return LocalizationManager.Instance.GetString(key);
	}

	// The main menu entered again, through the settings screen.
	protected static void ReenterMainMenu()
	{
		// Leaving the main menu and coming back makes it run its entry logic again, so guides and
		// popups are rebuilt from the save values a case has just changed.
		Click("Canvas/MainMenu/BottomBar/Settings");
		Click("Canvas/SettingsMenu/Back");
		Assert.Same(Handler.mainMenuObj, Handler.GetCurrentMenu());
	}
}

/// <summary>
/// Jobs 10, 11 and 15: navigation and the popup queue, the main menu, the statistics screen.
/// </summary>
public class MenuTests : MenuTest
{
	/// <summary>
	/// Checks that screens move forward and back, and that on the bottom screen the back key opens
	/// a quit prompt, which a second press closes.
	/// </summary>
	[Fact]
	public void ScreensGoForwardAndBackAndTheBackKeyClosesThePopupOrAsksToQuit()
	{
		StartGame();
		MenuHandler handler = Handler;
		Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());

		// The single-player button also switches player 2 to AI, which is checked two lines below.
		Click("1P");
		Assert.Same(handler.modeSelectionMenuObj, handler.GetCurrentMenu());
		Assert.False(handler.mainMenuObj.activeSelf);
		Assert.True(Gman.matchSettings.p2AIOn);

		Back();
		Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());
		Assert.False(handler.modeSelectionMenuObj.activeSelf);

		// With only the main menu left, Escape reuses the NoCoinsPopup prefab as the exit prompt.
		// One frame is enough because the popup appears without a screen transition.
		Back(1);
		Assert.Equal(Str("prompt_exit"), TextOf("Canvas/NoCoinsPopup(Clone)/Title"));
		Back(1);
		Assert.False(Shown("Canvas/NoCoinsPopup(Clone)"));
		Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());
	}

	/// <summary>
	/// Checks that input given during a Show or Hide animation is ignored, and that the two mode
	/// buttons set the AI flag to opposite values.
	/// </summary>
	[Fact]
	public void ATransitionIsRefusedUntilBothAnimationsEndAndTheModeButtonsSetTheMode()
	{
		StartGame();
		MenuHandler handler = Handler;
		// The Settings click and the Escape press below each get only one frame, so they arrive
		// while the mode-selection screen is still animating in. Both are refused, so settings
		// never opens and the stack keeps one screen.
		Click("1P", 1);
		Click("Canvas/MainMenu/BottomBar/Settings", 1);
		Back(1);
		Player.RunFrames(TransitionFrames);
		Assert.Same(handler.modeSelectionMenuObj, handler.GetCurrentMenu());
		Assert.False(handler.settingsMenuObj.activeSelf);

		// one screen on the stack: back returns to the main menu, and there back asks to quit
		Back();
		Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());
		Back(1);
		Assert.True(Shown("Canvas/NoCoinsPopup(Clone)"));

		// Closes the quit prompt that the previous press opened. Without this, the 2P click would
		// land behind the prompt.
		Back(1);
		Click("2P");
		Assert.Same(handler.modeSelection2PMenuObj, handler.GetCurrentMenu());
		Assert.False(Gman.matchSettings.p2AIOn);
		// Opening two-player mode records that its guide has been seen.
		Assert.Contains("Wifi2PGuide", Gman.PlayerData.seenGuideItems);
	}

	/// <summary>
	/// GameManager keeps the order of open screens in initialMenuOrder. When the Menu scene loads
	/// again, that list is rebuilt into the screen stack.
	/// </summary>
	[Fact]
	public void TheStoredMenuStackIsRestoredWhenTheMenuLoadsAgain()
	{
		StartGame();
		Click("1P");
		Assert.Equal(new[] { Utils.Menus.Main, Utils.Menus.ModeSelection }, Gman.initialMenuOrder.ToArray());

		// a match ends by loading the menu again
		SceneManager.LoadScene("Menu");
		// Two frames let the freshly loaded scene run its start-up before the handler is read.
		Player.RunFrames(2);
		MenuHandler handler = Handler;
		Assert.Same(handler.modeSelectionMenuObj, handler.GetCurrentMenu());
		Assert.True(handler.modeSelectionMenuObj.activeSelf);
		Back();
		Assert.Same(handler.mainMenuObj, handler.GetCurrentMenu());
		// Going back also removes the entry from the stored order, so a later reload would open on
		// the main menu.
		Assert.Equal(new[] { Utils.Menus.Main }, Gman.initialMenuOrder.ToArray());
	}

	/// <summary>
	/// ShowPopup queues popups, so only the first one is visible. Passing true skips the queue and
	/// draws the popup above the others through a higher Canvas sortingOrder.
	/// </summary>
	[Fact]
	public void PopupsShowOneAtATimeInOrderAndABypassingOneGoesOnTop()
	{
		StartGame();
		MenuHandler handler = Handler;
		Popup first = handler.GetPopup(Utils.Popups.Info);
		first.Init("first", null, null);
		Popup second = handler.GetPopup(Utils.Popups.Info);
		second.Init("second", null, null);
		handler.ShowPopup(first);
		handler.ShowPopup(second);
		Assert.True(first.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);

		Popup top = handler.GetPopup(Utils.Popups.NotifyPopup);
		top.Init("top", null, null);
		handler.ShowPopup(top, true);
		Assert.True(top.gameObject.activeSelf);
		Assert.True(top.GetComponent<Canvas>().sortingOrder > first.GetComponent<Canvas>().sortingOrder);

		// the back key closes the top one; the first one's button (no handler given) hides it
		Back(1);
		// Unity's overloaded == treats a destroyed object as null, so this shows that closing a
		// popup destroys it.
		Assert.True(top == null);
		Assert.True(first.gameObject.activeSelf);
		// Dismissing the front popup lets the next queued one appear.
		Click("Canvas/InfoPopup(Clone)/Button1", 1);
		Assert.True(first == null);
		Assert.True(second.gameObject.activeSelf);
		Assert.Equal("second", second.descriptionObj.GetComponent<Text>().text);
		// Init was given null for its last two arguments, and that leaves the second button
		// hidden.
		Assert.False(second.button2Obj.activeSelf);
	}

	/// <summary>
	/// STORE_SOFTWARE_VERSION overrides the version that the store info reports, so the game sees a
	/// newer version than its own. The finally block clears it so that later cases start without
	/// it.
	/// </summary>
	[Fact]
	public void TheMainMenuShowsItsGuidesTheUpdateOnceAndItsButtonsCallTheirCode()
	{
		Environment.SetEnvironmentVariable("STORE_SOFTWARE_VERSION", "1.26");
		try
		{
			StartGame();
			MainMenu menu = Handler.mainMenuObj.GetComponent<MainMenu>();
			Assert.False(menu.dailyMissionGuide.activeSelf || menu.prizeMachineGuide.activeSelf || menu.garageGuide.activeSelf);

			// The store check runs over several frames, so the case waits until updateAvailable is
			// set before re-entering the menu.
			RunUntil(() => Gman.daStoreInfo.updateAvailable);
			// These save values, applied by the re-entry below, make all three guides show.
			Gman.PlayerData.statistics.HelmetSmashed = 1;
			Gman.PlayerData.bolts = 250;
			ReenterMainMenu();
			Assert.True(menu.dailyMissionGuide.activeSelf && menu.prizeMachineGuide.activeSelf && menu.garageGuide.activeSelf);
			Assert.Equal(Str("update_available"), TextOf("Canvas/UpdateAvailablePopup(Clone)/Title"));
			Assert.StartsWith("1.25 → 1.26", TextOf("Canvas/UpdateAvailablePopup(Clone)/Description"));
			// Button2 opens the store page. The harness logs URL openings as "OpenURL: ..."
			// instead of leaving the app.
			Click("Canvas/UpdateAvailablePopup(Clone)/Button2", 1);
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en", log);
			Click("Canvas/UpdateAvailablePopup(Clone)/Button1", 1);
			Assert.False(Shown("Canvas/UpdateAvailablePopup(Clone)"));

			// a prize machine visit today hides the stadium guide; the update shows once
			Gman.PlayerData.superstarStadiumLastVisitDate = Gman.GetServerOrDeviceTime();
			Gman.PlayerData.bolts = 0;
			ReenterMainMenu();
			Assert.False(menu.dailyMissionGuide.activeSelf || menu.garageGuide.activeSelf);
			Assert.False(Shown("Canvas/UpdateAvailablePopup(Clone)"));

			// These buttons do not change screens, so one frame each is enough. Each call shows up
			// only as a line in the harness log.
			Click("Facebook", 1);
			Click("MoreGames", 1);
			Click("Everyplay", 1);
			Click("Achievements", 1);
			Assert.Contains("OpenURL: https://www.facebook.com/DriveAheadGame", log);
			Assert.Contains("OpenURL: market://search?q=pub:Pribevik+Ltd.", log);
			Assert.Contains(log, l => l.StartsWith("Everyplay: Show"));
			Assert.Contains(log, l => l.StartsWith("Social: ShowAchievementsUI"));
		}
		finally
		{
			// Runs even when an assertion fails, so the variable never leaks into other cases.
			Environment.SetEnvironmentVariable("STORE_SOFTWARE_VERSION", null);
		}
	}

	/// <summary>
	/// Checks that the statistics screen reads its numbers, favourite car and nemesis from the
	/// save, and reads them again on each visit.
	/// </summary>
	[Fact]
	public void TheStatisticsScreenShowsTheSavesNumbersFavouriteCarAndNemesis()
	{
		StartGame();
		Serializer.Statistics statistics = Gman.PlayerData.statistics;
		statistics.GamesPlayed1PScore = 12;
		statistics.KotAverageScore = 7.5f;
		statistics.IncreasePlayTimesToCar(7);
		statistics.IncreasePlayTimesToCar(8);
		statistics.IncreasePlayTimesToCar(8);
		statistics.AddKillToNemesis(11);
		// Counts the cars of every listed rarity. This is the denominator of the unlocked-cars
		// line.
		int cars = Gman.resourceManager.GetCarCount(Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.IAP, Rarity.Achievement);

		Click("Canvas/MainMenu/BottomBar/Statistics");
		Assert.Same(Handler.statisticsMenuObj, Handler.GetCurrentMenu());
		Text[] texts = Player.FindPath("Canvas/StatisticsMenu/Scroll/Content").GetComponentsInChildren<Text>();
		// The 36 Text components come in value and label pairs: the value has the even index and
		// its label the odd index just after it.
		Assert.Equal(36, texts.Length);
		Assert.Equal(Str("cars_unlocked"), texts[1].text);
		// The value is shown as "unlocked/total    percent%" with one decimal. With 40 cars the
		// percentage is 500/40 = 12.5, giving "5/40    12.5%".
		Assert.Equal("5/" + cars + "    " + (500f / cars).ToString("0.0") + "%", texts[0].text);
		Assert.Equal(Str("singleplayer_matches_played"), texts[7].text);
		Assert.Equal("12", texts[6].text);
		// A float average is shown with two decimals, so 7.5 becomes "7.50".
		Assert.Equal("7.50", texts[14].text);
		Assert.Equal(Str("favorite_car"), texts[33].text);
		// Car 8 was played twice and car 7 once, so car 8 is the favourite.
		Assert.Equal(Str(Gman.resourceManager.GetCarInfo(8).localizationKey), texts[32].text);
		Assert.Equal(Str("deadliest_nemesis"), texts[35].text);
		Assert.Equal(Str(Gman.resourceManager.GetCarInfo(11).localizationKey), texts[34].text);

		// the values follow the save on the next visit
		Click("Canvas/StatisticsMenu/Back");
		Assert.Same(Handler.mainMenuObj, Handler.GetCurrentMenu());
		statistics.GamesPlayed1PScore = 13;
		Click("Canvas/MainMenu/BottomBar/Statistics");
		// The same Text objects from the first visit now show 13, so the screen writes its values
		// into them again on each visit rather than replacing them.
		Assert.Equal("13", texts[6].text);
	}

	[Fact]
	public void TheShareButtonBuildsTheStatisticsImageAndReportsItsAchievement()
	{
		StartGame();
		Click("Canvas/MainMenu/BottomBar/Statistics");
		// One frame is enough for the share button to build the screenshot canvas with its footer,
		// and to log the tile it fills.
		Click("Canvas/StatisticsMenu/Share", 1);
		Assert.NotNull(Player.FindPath("ScreenshotCanvas(Clone)/ScreenshotFooter(Clone)"));
		Assert.Contains("right tile title: " + Str("deadliest_nemesis"), log);
		// After 40 frames the capture has finished, the achievement has been reported and the
		// screenshot canvas has been destroyed.
		Player.RunFrames(40);
		Assert.Contains("Report achievement ShareStats progress: 1 / 1", log);
		Assert.Null(Player.FindPath("ScreenshotCanvas(Clone)"));
	}
}
