/*
 * Drives classic matches through the engine player: menu clicks and touch commands between named
 * colliders play the user's part, and frame counts measure time. StartMatch and StartMission put
 * match settings or a mission on GameManager.Instance and load the "Game" scene, booting the game
 * only if no GameManager exists yet. Tests then read the outcome from HUD and end panel texts,
 * PlayerData coins and statistics, Time.timeScale and the Everyplay log lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Matches: the car selection, the classic match in the "Game" scene, the AI driver, the match
/// behind the menus and the replays, through the start's builders and loop.
/// </summary>
public class MatchTests : EngineTest
{
	/// <summary>
	/// Frames enough for a point's slow motion at timeScale 0.25 and the start of the next round.
	/// Tests run this many after each point before acting again.
	/// </summary>
	const int RoundFrames = 200;

	GameManager Gman
	{
		get { return GameManager.Instance; }
	}

	[Fact]
	public void CarSelectionPicksOwnedItemsAndPlayLoadsTheMatch()
	{
		StartGame();
		Player.Execute("click 1P");
		Player.RunFrames(15);
		Player.Execute("click Classic");
		Player.RunFrames(15);

		Transform cars = Player.FindPath("Canvas/CarSelection/CarsBlue/Content").transform;
		// The blue list holds one child more than there are open cars. With a single player there
		// is no red list at all.
		Assert.Equal(Gman.resourceManager.GetOpenContentItems(Utils.ItemType.Car).Length + 1, cars.childCount);
		Assert.Null(Player.FindPath("Canvas/CarSelection/CarsRed"));
		Button play = Player.FindPath("Canvas/CarSelection/Play").GetComponent<Button>();

		// a car not owned can be looked at but not played
		Player.Execute("click Canvas/CarSelection/CarsBlue/Content/Car1");
		Player.RunFrames(1);
		Assert.False(play.interactable);

		// Takes the first id of each owned set, so the loaded match below can be checked against
		// known picks.
		int car = FirstOwned(Gman.PlayerData.openCarIds);
		int helmet = FirstOwned(Gman.PlayerData.openHelmetIds);
		int level = FirstOwned(Gman.PlayerData.openLevelIds);
		Player.Execute("click Canvas/CarSelection/CarsBlue/Content/Car" + car);
		Player.Execute("click Canvas/CarSelection/HelmetsBlue/Content/Helmet" + helmet);
		Player.Execute("click Canvas/CarSelection/Arenas/Content/Level" + level);
		Player.RunFrames(1);
		Assert.True(play.interactable);

		Player.Execute("click Canvas/CarSelection/Play");
		Player.RunFrames(2);
		ClassicScene scene = Object.FindObjectOfType<ClassicScene>();
		Assert.Equal(car, scene.cars[0].id);
		Assert.Equal(helmet, scene.cars[0].GetHelmetId());
		Assert.False(scene.cars[0].AIControlled);
		Assert.True(scene.cars[1].AIControlled);
		Assert.Equal(level, scene.mapScript.id);
	}

	[Fact]
	public void ClassicMatchRunsToTheWinLimitPaysAndGoesBackToTheStoredMenu()
	{
		ClassicScene scene = StartMatch(true);
		// The Stack built from this array has CarSelection on top. It is the stack that the pause
		// panel's Back button returns to, which the end of this test checks.
		Gman.StoreMenuStack(new Stack<Utils.Menus>(new[] { Utils.Menus.Main, Utils.Menus.ModeSelection, Utils.Menus.CarSelection }));
		// The loaded match is frozen at timeScale 0 until StartButton is clicked. A point drops it
		// to 0.25, and the next round restores 1.
		Assert.Equal(0f, Time.timeScale);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		Assert.Equal(1f, Time.timeScale);
		int coins = Gman.PlayerData.coins;
		int played = Gman.PlayerData.statistics.GamesPlayed1PScore;

		CarBehavior firstCar = scene.cars[0];
		Hit(scene.cars[1], scene.cars[0]);
		Assert.Equal("1", Text("Canvas/HudPanel/P1Score"));
		Assert.Equal(0.25f, Time.timeScale);
		Player.RunFrames(RoundFrames);
		// A destroyed UnityEngine.Object compares to false, so this shows that the round's cars
		// were replaced rather than moved back.
		Assert.False(firstCar);
		Assert.Equal(1f, Time.timeScale);

		// Four more points make the score 5-0. The win pays 10 coins and, with no round lost,
		// counts one flawless victory.
		for (int i = 2; i <= 5; i++)
		{
			Hit(scene.cars[1], scene.cars[0]);
			Player.RunFrames(RoundFrames);
		}
		Assert.Equal("You win!", Text("Canvas/EndPanel/Result"));
		Assert.Equal("+10", Text("Canvas/EndPanel/CoinsWon"));
		Assert.Equal(coins + 10, Gman.PlayerData.coins);
		Assert.Equal(played + 1, Gman.PlayerData.statistics.GamesPlayed1PScore);
		Assert.Equal(1, Gman.PlayerData.statistics.FlawlessVictories);

		Player.Execute("click Canvas/EndPanel/RetryButton");
		Player.RunFrames(1);
		Assert.Equal("0", Text("Canvas/HudPanel/P1Score"));
		Assert.Null(Player.FindPath("Canvas/EndPanel"));

		// Back from the pause panel loads the menu's BackgroundScene at full speed and restores
		// the stored menu order. It shows car selection with Play enabled for the same picks.
		Player.Execute("click PauseButton");
		Player.Execute("click Canvas/PausePanel/BackButton");
		Player.RunFrames(2);
		Assert.NotNull(Object.FindObjectOfType<BackgroundScene>());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new[] { Utils.Menus.Main, Utils.Menus.ModeSelection, Utils.Menus.CarSelection }, Gman.initialMenuOrder.ToArray());
		MenuHandler handler = Object.FindObjectOfType<MenuHandler>();
		Assert.Same(handler.carSelectionMenuObj, handler.GetCurrentMenu());
		Assert.True(Player.FindPath("Canvas/CarSelection/Play").GetComponent<Button>().interactable);
	}

	[Fact]
	public void CarSelectionPutUpFromTheMenuStackFillsItsLists()
	{
		StartGame();
		MenuHandler handler = Object.FindObjectOfType<MenuHandler>();
		Gman.matchSettings.p1AIOn = false;
		Gman.matchSettings.p2AIOn = true;
		Gman.matchSettings.p1Car = FirstOwned(Gman.PlayerData.openCarIds);
		Gman.selectedGameMode = Utils.GameMode.Classic;
		CarSelectionMenu menu = handler.carSelectionMenuObj.GetComponent<CarSelectionMenu>();

		// as MenuHandler.Start puts up the last screen of the stored stack
		menu.gameObject.SetActive(true);
		// WillEnterMenu is called by hand on the activated menu. After one frame, the blue list
		// must have selected "Car" plus the p1Car id.
		menu.WillEnterMenu();
		Player.RunFrames(1);

		ScrollViewBehavior cars = menu.scrollViewCarsBlue.GetComponent<ScrollViewBehavior>();
		Assert.Equal("Car" + Gman.matchSettings.p1Car, cars.SelectedItem.name);
		Assert.True(menu.startGameButton.GetComponent<Button>().interactable);
	}

	[Fact]
	public void ATieScoresForNobodyAndCountsBothHelmets()
	{
		ClassicScene scene = StartMatch(true);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		int smashed = Gman.PlayerData.statistics.HelmetSmashed;

		// Both helmets are killed before any frame runs, so the round sees them in the same frame.
		// The result is a tie with no point for either player but two smashed helmets.
		scene.cars[0].Helmet.GetComponent<HelmetBehavior>().KillPlayer();
		scene.cars[1].Helmet.GetComponent<HelmetBehavior>().KillPlayer();
		Player.RunFrames(1);

		Assert.True(scene.roundOver);
		Assert.Equal("0", Text("Canvas/HudPanel/P1Score"));
		Assert.Equal("0", Text("Canvas/HudPanel/P2Score"));
		Assert.Equal(smashed + 2, Gman.PlayerData.statistics.HelmetSmashed);
		Player.RunFrames(RoundFrames);
		Assert.False(scene.roundOver);
	}

	[Fact]
	public void AiDifficultyRisesWithWinsAndFallsWithLossesWithinOneToTen()
	{
		ClassicScene scene = StartMatch(true);
		Player.Execute("click StartButton");
		// Difficulty is set after the start. A win adds 1 up to 10 and a loss takes 1 down to 1,
		// as the sequences 9→10→10 and 2→1→1 show.
		Gman.PlayerData.gameDifficulty = 9;
		// The helmet of cars[1] is hit, so player 1 wins the round.
		Hit(scene.cars[1], scene.cars[0]);
		Assert.Equal(10, Gman.PlayerData.gameDifficulty);
		Player.RunFrames(RoundFrames);
		Hit(scene.cars[1], scene.cars[0]);
		Assert.Equal(10, Gman.PlayerData.gameDifficulty);
		Player.RunFrames(RoundFrames);

		Gman.PlayerData.gameDifficulty = 2;
		Hit(scene.cars[0], scene.cars[1]);
		Assert.Equal(1, Gman.PlayerData.gameDifficulty);
		Player.RunFrames(RoundFrames);
		Hit(scene.cars[0], scene.cars[1]);
		Assert.Equal(1, Gman.PlayerData.gameDifficulty);
	}

	[Fact]
	public void ALostOrTwoPlayerMatchPaysByTheRulesAndTheWinStreakAsksForARating()
	{
		ClassicScene scene = StartMatch(true);
		Player.Execute("click StartButton");
		int coins = Gman.PlayerData.coins;
		// With winStreak at 2 and 30 games played, a lost 2-5 match pays 2 coins and resets the
		// streak. A won 5-4 match then pays 6 and sets showRateUsPopup.
		Gman.winStreak = 2;
		Gman.PlayerData.statistics.GamesPlayed1PScore = 30;
		PlayRounds(scene, 2, 5);
		Assert.Equal("You lose!", Text("Canvas/EndPanel/Result"));
		Assert.Equal(coins + 2, Gman.PlayerData.coins);
		Assert.Equal(0, Gman.winStreak);

		Gman.winStreak = 2;
		Player.Execute("click Canvas/EndPanel/RetryButton");
		Player.RunFrames(1);
		PlayRounds(scene, 5, 4);
		Assert.Equal(coins + 2 + 6, Gman.PlayerData.coins);
		Assert.True(Gman.showRateUsPopup);

		// two players: a flat 5 whoever wins
		scene = StartMatch(false);
		Player.Execute("click StartButton");
		coins = Gman.PlayerData.coins;
		int played = Gman.PlayerData.statistics.GamesPlayed2PScore;
		// PlayRounds(0, 5) lets player 2 score all five points. A two-player match counts in
		// GamesPlayed2PScore and pays 5.
		PlayRounds(scene, 0, 5);
		Assert.Equal("Red wins!", Text("Canvas/EndPanel/Result"));
		Assert.Equal(coins + 5, Gman.PlayerData.coins);
		Assert.Equal(played + 1, Gman.PlayerData.statistics.GamesPlayed2PScore);
	}

	[Fact]
	public void SuddenDeathComesAfterThirtySecondsOfPlayAndEndsWithTheRound()
	{
		ClassicScene scene = StartMatch(true);
		// paused before the start: the countdown waits
		Player.RunFrames(40 * 60);
		Player.Execute("click StartButton");
		// After 28.5 seconds of play at 60 frames a second, the countdown shows 1 and the water is
		// still off. Two seconds later sudden death has begun and the water rises.
		Player.RunFrames(28 * 60 + 30);
		GameObject water = scene.mapScript.transform.FindChild("Water").gameObject;
		Assert.False(water.activeSelf);
		Assert.Equal("1", Text("Canvas/HudPanel/SuddenDeath"));

		Player.RunFrames(120);
		Assert.True(water.activeSelf);
		Assert.Equal("Sudden death!", Text("Canvas/HudPanel/SuddenDeath"));
		Vector3 rising = water.transform.localPosition;
		Player.RunFrames(60);
		Assert.True(water.transform.localPosition.y > rising.y);

		// the water drowns a helmet; the arena's sudden death stops where it is, and the next round
		// starts dry
		Player.Execute("touch " + scene.cars[1].name + "/Helmet " + scene.mapScript.name + "/Water");
		Player.RunFrames(1);
		// Player 2's helmet drowning gives player 1 the point.
		Assert.Equal("1", Text("Canvas/HudPanel/P1Score"));
		Vector3 frozen = water.transform.localPosition;
		Player.RunFrames(60);
		Assert.Equal(frozen, water.transform.localPosition);
		Player.RunFrames(RoundFrames);
		Assert.False(scene.mapScript.transform.FindChild("Water").gameObject.activeSelf);
		Assert.Null(Player.FindPath("Canvas/HudPanel/SuddenDeath"));
	}

	[Fact]
	public void AMissionTimerOrItsCollectablesEndTheRound()
	{
		StartGame();
		Serializer.Mission mission = Gman.resourceManager.GetMission(701);
		// The override is set on the mission object itself. Because StartMission plays that same
		// object, the second start below reuses it with winByTime turned off.
		mission.roundSettingsOverride.winByTime = true;
		mission.roundSettingsOverride.winTime = 5;
		mission.roundSettingsOverride.playerToWinByTime = 1;
		ClassicScene scene = StartMission(mission);
		Player.Execute("click StartButton");
		Player.RunFrames(1);
		// With winTime 5, the timer shows "0:04" after the first frame and "0:02" 150 frames
		// later. Within 180 more frames the time runs out and playerToWinByTime, player 1, wins.
		Assert.Equal("0:04", Text("Canvas/HudPanel/MissionTimer"));
		Player.RunFrames(150);
		Assert.Equal("0:02", Text("Canvas/HudPanel/MissionTimer"));
		Assert.False(scene.roundOver);
		Player.RunFrames(180);
		Assert.True(scene.roundOver);
		Assert.Equal("You win!", Text("Canvas/EndPanel/Result"));

		mission.roundSettingsOverride.winByTime = false;
		mission.roundSettingsOverride.winByCollectingItems = true;
		mission.roundSettingsOverride.itemsToCollect = 2;
		scene = StartMission(mission);
		Player.Execute("click StartButton");
		// ItemCollected is given null here. The second item ends the round at once, without
		// waiting for a frame.
		scene.ItemCollected(null);
		Player.RunFrames(1);
		Assert.False(scene.roundOver);
		scene.ItemCollected(null);
		Assert.True(scene.roundOver);
		// one more in the slow motion after the win is only counted: the game ends once
		int ended = log.FindAll(line => line == "Game ended!").Count;
		scene.ItemCollected(null);
		Assert.Equal(ended, log.FindAll(line => line == "Game ended!").Count);
	}

	[Fact]
	public void RandomPicksComeFromOwnedCarsHelmetsAndArenasAndTheAiFromCarsThatCanBeWon()
	{
		// A 0 for a car or the level means a random pick. With p1Car at 0 both helmets are 0 too,
		// so all the picks are random.
		ClassicScene scene = StartMatch(true, 0, 0, 0);
		Player.Execute("click StartButton");
		// Eight retries from the pause panel each pick anew. Player 2's car must always be one
		// whose unlockedBy is not None.
		for (int i = 0; i < 8; i++)
		{
			Assert.Contains(scene.cars[0].id, Gman.PlayerData.openCarIds);
			Assert.Contains(scene.cars[0].GetHelmetId(), Gman.PlayerData.openHelmetIds);
			Assert.Contains(scene.cars[1].GetHelmetId(), Gman.PlayerData.openHelmetIds);
			Assert.Contains(scene.mapScript.id, Gman.PlayerData.openLevelIds);
			Assert.NotEqual(Utils.UnlockedBy.None, Gman.resourceManager.GetCarInfo(scene.cars[1].id).unlockedBy);
			Player.Execute("click PauseButton");
			Player.Execute("click Canvas/PausePanel/RetryButton");
			Player.RunFrames(1);
		}
	}

	[Fact]
	public void TheAiSteersTowardsTheOtherCar()
	{
		ClassicScene scene = StartMatch(true);
		Player.Execute("click StartButton");
		CarBehavior ai = scene.cars[1];
		CarBehavior human = scene.cars[0];
		Player.RunFrames(20);
		// it waits a moment before it drives
		Assert.Equal(0f, ai.Input);
		// By frame 60 the AI drives with input 1 and its back tyre spins with positive angular
		// velocity. Moving the human 300 units to its right flips the input to -1.
		Player.RunFrames(40);
		Assert.Equal(1f, ai.Input);
		Assert.True(TyreSpin(ai) > 0f);

		human.transform.position = new Vector3(ai.transform.position.x + 300f, human.transform.position.y, 0f);
		Player.RunFrames(2);
		Assert.Equal(-1f, ai.Input);
		Assert.True(TyreSpin(ai) < 0f);

		// the human car only moves while its button is held down
		Assert.Equal(0f, human.Input);
		// Holding the on-screen Forward button gives an input of -1, and releasing it gives 0
		// again.
		Player.Execute("press Canvas/HudPanel/P1Controls/Forward");
		Player.RunFrames(2);
		Assert.Equal(-1f, human.Input);
		Player.Execute("release Canvas/HudPanel/P1Controls/Forward");
		Player.RunFrames(2);
		Assert.Equal(0f, human.Input);
	}

	[Fact]
	public void TheStartPanelShowsTheModesHelpTextOrTheMissionsOwn()
	{
		StartMatch(true);
		// The expected help text is read through LocalizationManager, so the check does not depend
		// on which language is loaded.
		Assert.Equal(LocalizationManager.Instance.GetString("smash_opponents_head"), Text("Canvas/StartPanel/TutorialText"));

		// Mission 730 shows its own help key in place of the classic one.
		StartMission(Gman.resourceManager.GetMission(730));
		Assert.Equal(LocalizationManager.Instance.GetString("boss_help_text"), Text("Canvas/StartPanel/TutorialText"));
	}

	[Fact]
	public void TheMenuRunsAiCarsInTheStadiumsArena()
	{
		StartGame();
		BackgroundScene scene = Object.FindObjectOfType<BackgroundScene>();
		// At a fresh start the menu's demo runs in arena 7. Once RobotsStadium is the current
		// pool, loading Menu again gives arena 99.
		Assert.Equal(7, scene.mapScript.id);
		Assert.True(Gman.matchSettings.demoMode);
		Assert.Equal(1, scene.cars[0].GetPlayer());
		Assert.Equal(2, scene.cars[1].GetPlayer());
		Assert.True(scene.cars[0].AIControlled && scene.cars[1].AIControlled);
		// one more car every three seconds
		int count = scene.cars.Count;
		// 185 frames leave a few frames of margin over three seconds.
		Player.RunFrames(3 * 60 + 5);
		Assert.Equal(count + 1, scene.cars.Count);

		CarBehavior hit = scene.cars[0];
		hit.Helmet.GetComponent<HelmetBehavior>().KillPlayer();
		// A smashed car leaves scene.cars in the same frame, but its object is destroyed only
		// within the next 60 frames.
		Player.RunFrames(1);
		Assert.DoesNotContain(hit, scene.cars);
		Player.RunFrames(60);
		Assert.False(hit);

		foreach (Serializer.MissionPool pool in Gman.PlayerData.missionPools)
		{
			if (pool.id == Serializer.MissionPoolType.RobotsStadium)
			{
				Gman.CurrentMissionPool = pool;
			}
		}
		SceneManager.LoadScene("Menu");
		Player.RunFrames(2);
		Assert.Equal(99, Object.FindObjectOfType<BackgroundScene>().mapScript.id);
	}

	[Fact]
	public void AMissionMatchIsRecordedItsReplayPlaysAndTheMissionFindsIt()
	{
		StartGame();
		Serializer.Mission mission = Gman.resourceManager.GetMission(701);
		ClassicScene scene = StartMission(mission);
		Player.Execute("click StartButton");
		// Player 1 scores up to ten times, stopping once the end panel appears. The log must then
		// show that the match's fifth recording was kept.
		for (int i = 0; i < 10 && Player.FindPath("Canvas/EndPanel") == null; i++)
		{
			Hit(scene.cars[1], scene.cars[0]);
			Player.RunFrames(RoundFrames);
		}
		// each round is a recording of its own; the end panel plays the last one
		Assert.Contains("Everyplay: StopRecording: recording 5 kept", log);
		Player.Execute("click Canvas/EndPanel/ReplayButton");
		Assert.Contains("Everyplay: PlayLastRecording: recording 5", log);

		// the mission card's query for featured replays of this mission
		GameObject card = new GameObject("ReplayQuery");
		// Components added to an inactive GameObject wake only when it is activated. This lets
		// componentsToActivate be set before MissionVideoQuery starts running.
		card.SetActive(false);
		EveryplayVideoFetcher fetcher = card.AddComponent<EveryplayVideoFetcher>();
		MissionVideoQuery query = card.AddComponent<MissionVideoQuery>();
		MonoBehaviour shown = card.AddComponent<ScrollViewBehavior>();
		shown.enabled = false;
		query.componentsToActivate = new MonoBehaviour[] { shown };
		card.SetActive(true);
		query.GetVideoForMission(mission);
		Player.RunFrames(2);
		Assert.True(shown.enabled);
		Assert.StartsWith("everyplay://recordings/", fetcher.VideoUrl);

		// The URL is cleared after the call, and the test expects no replay to be found for
		// mission 702, so it stays null.
		query.GetVideoForMission(Gman.resourceManager.GetMission(702));
		fetcher.VideoUrl = null;
		Player.RunFrames(2);
		Assert.Null(fetcher.VideoUrl);

		// a replay card asked for the mission before its Start: it starts to slide in once the
		// video is found, and its button plays it
		ReplayCard replayCard = new GameObject("ReplayCard").AddComponent<ReplayCard>();
		// The card starts at scale zero, so its slide-in shows as a growing scale. The children
		// named Thumbnail and PlayReplay provide the click path used below.
		replayCard.transform.localScale = Vector3.zero;
		replayCard.easeSpeed = 2f;
		new GameObject("Thumbnail").AddComponent<RawImage>().transform.SetParent(replayCard.transform);
		new GameObject("PlayReplay").AddComponent<Button>().transform.SetParent(replayCard.transform);
		replayCard.ShowReplay(mission);
		Player.RunFrames(60);
		Assert.True(replayCard.transform.localScale.x > 0f);
		Player.Execute("click ReplayCard/PlayReplay");
		Assert.Contains(log, line => line.StartsWith("Everyplay: PlayVideoWithURL everyplay://recordings/"));
	}

	// Loads a classic match with the given picks (0 is a random one), as Play on the car
	// selection does, and returns its scene; it waits for StartButton.
	ClassicScene StartMatch(bool p2Ai, int p1Car = 7, int p2Car = 9, int level = 7)
	{
		// The engine boots once per test. Later calls reuse the running GameManager and only load
		// the scene again.
		if (GameManager.Instance == null)
		{
			StartGame();
		}
		Gman.currentMission = null;
		Gman.selectedGameMode = Utils.GameMode.Classic;
		GameManager.MatchSettings settings = Gman.matchSettings;
		settings.gameMode = Utils.GameMode.Classic;
		settings.p1AIOn = false;
		settings.p2AIOn = p2Ai;
		settings.p1Car = p1Car;
		settings.p2Car = p2Car;
		// Both helmets follow p1Car alone: 0 (random) for both when p1Car is 0, otherwise 1 for
		// player 1 and 5 for player 2.
		settings.p1Helmet = p1Car == 0 ? 0 : 1;
		settings.p2Helmet = p1Car == 0 ? 0 : 5;
		settings.level = level;
		settings.demoMode = false;
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		return Object.FindObjectOfType<ClassicScene>();
	}

	ClassicScene StartMission(Serializer.Mission mission)
	{
		// The given mission itself becomes current, not a copy, and Reset is called on it first. A
		// test can therefore change the mission and start it again.
		Gman.currentMission = mission;
		mission.active = true;
		mission.Reset();
		Gman.matchSettings.p1AIOn = false;
		Gman.matchSettings.p2AIOn = true;
		Gman.matchSettings.demoMode = false;
		SceneManager.LoadScene("Game");
		Player.RunFrames(2);
		return Object.FindObjectOfType<ClassicScene>();
	}

	// The car's body touches the other car's helmet.
	static void Hit(CarBehavior victim, CarBehavior by)
	{
		// One frame follows each touch, so the collision is handled before the caller checks
		// anything.
		Player.Execute("touch " + victim.name + "/Helmet " + by.name + "/Body");
		Player.RunFrames(1);
	}

	// Plays rounds until the match ends with this score (player 1 first), the loser's points first.
	static void PlayRounds(ClassicScene scene, int p1Score, int p2Score)
	{
		// The loser scores first, so the winner reaches its total last and the match cannot end
		// early. For 5-4, p1First is false, so i from 0 to 3 are player 2's points and i from 4 to
		// 8 are player 1's.
		bool p1First = p1Score < p2Score;
		for (int i = 0; i < p1Score + p2Score; i++)
		{
			bool p1Scores = p1First ? i < p1Score : i >= p2Score;
			if (p1Scores)
				Hit(scene.cars[1], scene.cars[0]);
			else
				Hit(scene.cars[0], scene.cars[1]);
			Player.RunFrames(RoundFrames);
		}
	}

	static float TyreSpin(CarBehavior car)
	{
		// Returns the angular velocity of the back tyre's Rigidbody2D; its sign shows which way
		// the wheel turns.
		return car.transform.FindChild("TyreBack").GetComponent<Rigidbody2D>().angularVelocity;
	}

	static string Text(string path)
	{
		return Player.FindPath(path).GetComponent<Text>().text;
	}

	static int FirstOwned(Utils.SerializableSet<int> owned)
	{
		// Returns the first id the set enumerates, or 0 if the set is empty.
		foreach (int id in owned)
		{
			return id;
		}
		return 0;
	}
}
