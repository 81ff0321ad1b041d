/*
 * Plays the stadium pools, their missions and rewards, the daily calendar and the daily challenges
 * from the menu through to the match and back. The helpers share GameManager state. PlayMission
 * sets currentMission and the match settings, then loads the Game scene and presses start.
 * WinRounds and Hit report a helmet touching the other car's body, which decides a round.
 * OpenCalendar sets today and initialMenuOrder, then reloads the Menu scene so it opens on the
 * calendar. Pool and Slot read the save data and the calendar grid that the assertions inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Jobs 21 to 24: the stadiums, their missions and rewards, the daily calendar and the daily
/// challenge, through the start's builders and loop.
/// </summary>
public class MissionTests : MenuTest
{
	/// <summary>
	/// Frames allowed after each decisive hit so that the round can end and the next one can start
	/// before the next hit.
	/// </summary>
	const int RoundFrames = 200;
	/// <summary>
	/// Serves as a fixed "today" for the calendar cases. It has a time of day, so .Date and the
	/// full value differ.
	/// </summary>
	static readonly DateTime December13 = new DateTime(2026, 12, 13, 9, 30, 0);

	/// <summary>
	/// Checks that the stadium ring lists the seven pools in order, refuses to open a pool the
	/// player cannot pay for, and opens one when the player can.
	/// </summary>
	[Fact]
	public void TheStadiumRingListsTheSevenPoolsOpensOneWithKeysAndEntersIt()
	{
		StartGame();
		Click("1P");
		Click("Stadiums");
		Transform ring = Player.FindPath("Canvas/MissionPoolMenu/Ring").transform;
		string[] pools = { "PoolClassic", "PoolAliens", "PoolMotordrome", "PoolHalloween", "PoolChristmas", "PoolDinosaurs", "PoolRobots" };
		Assert.Equal(pools.Length, ring.childCount);
		for (int i = 0; i < pools.Length; i++)
		{
			Assert.Equal(pools[i], ring.GetChild(i).name);
		}
		Assert.True(Shown("Canvas/MissionPoolMenu/Play"));

		// The second pool is still locked, so Play is hidden and the unlock button shows the
		// price.
		Click("Canvas/MissionPoolMenu/Next");
		Assert.False(Shown("Canvas/MissionPoolMenu/Play"));
		Assert.Equal("5", TextOf("Canvas/MissionPoolMenu/Unlock/Price"));
		// Four keys are fewer than the price of 5, so the unlock is refused, logged, and costs
		// nothing.
		Gman.PlayerData.keys = 4;
		Click("Canvas/MissionPoolMenu/Unlock");
		Assert.Contains("Not enough keys to unlock", log);
		Assert.Equal(4, Gman.PlayerData.keys);
		Assert.True(Shown("Canvas/MissionPoolMenu/Ring/PoolAliens/Lock"));

		// With 7 keys the unlock succeeds and the price is taken off: 7 - 5 = 2.
		Gman.PlayerData.keys = 7;
		Click("Canvas/MissionPoolMenu/Unlock");
		Assert.Equal(2, Gman.PlayerData.keys);
		Assert.Equal("2", TextOf("Canvas/MissionPoolMenu/Keys"));
		Assert.True(Pool(Serializer.MissionPoolType.AliensStadium).lockOpened);
		Assert.False(Shown("Canvas/MissionPoolMenu/Ring/PoolAliens/Lock"));

		Click("Canvas/MissionPoolMenu/Play");
		Assert.Same(Handler.missionSelectionMenuObj, Handler.GetCurrentMenu());
		Assert.Equal(Serializer.MissionPoolType.AliensStadium, Gman.CurrentMissionPool.id);
		Assert.Equal("Aliens vs Army", TextOf("Canvas/MissionMenu/Title"));
		Assert.Equal("First Contact", TextOf("Canvas/MissionMenu/Missions/MissionCard1/Title"));
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard1/PlayButton"));
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard2/Lock"));
	}

	/// <summary>
	/// Checks that a stadium mission is played, completed in the match and rewarded, and that the
	/// next mission then opens.
	/// </summary>
	[Fact]
	public void AMissionIsPlayedCompletedInTheMatchRewardedAndTheNextOneOpens()
	{
		StartGame();
		OpenClassicMissions();
		// Two frames let the Game scene load before its ClassicScene is looked up.
		Click("Canvas/MissionMenu/Missions/MissionCard1/PlayButton", 2);
		ClassicScene scene = UnityEngine.Object.FindObjectOfType<ClassicScene>();
		// The mission decides the player's car (id 11) and makes player 2 the AI.
		Assert.Equal(11, scene.cars[0].id);
		Assert.False(scene.cars[0].AIControlled);
		Assert.True(scene.cars[1].AIControlled);
		Click("StartButton", 1);
		WinRounds(scene, 5);

		Assert.True(Gman.currentMission.completed);
		Assert.Equal("100", TextOf("Canvas/MissionReward/NormalReward/Coins"));
		Assert.Equal("200", TextOf("Canvas/MissionReward/DoubleReward/Coins"));
		int coins = Gman.PlayerData.coins;
		int keys = Gman.PlayerData.keys;
		// Choosing the normal reward adds 100 coins and 3 keys, then returns to the mission list
		// after three frames.
		Click("Canvas/MissionReward/NormalReward", 3);

		Assert.Equal(coins + 100, Gman.PlayerData.coins);
		Assert.Equal(keys + 3, Gman.PlayerData.keys);
		Serializer.MissionPool classic = Pool(Serializer.MissionPoolType.ClassicStadium);
		Assert.Contains(1, classic.finishedMissionIds);
		// missionsUnlocked is a count, so 2 means the first two cards can be played.
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.Same(Handler.missionSelectionMenuObj, Handler.GetCurrentMenu());
		Assert.Equal((keys + 3).ToString(), TextOf("Canvas/MissionMenu/Keys"));
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard1/Completed"));
		// Once the mission is completed, its card shows a reward of 20.
		Assert.Equal("20", TextOf("Canvas/MissionMenu/Missions/MissionCard1/Reward"));
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard2/PlayButton"));
	}

	/// <summary>
	/// Checks that today's calendar mission can be played and rewarded, and that a missed day can
	/// be opened with a video.
	/// </summary>
	[Fact]
	public void TodaysCalendarMissionIsPlayedAndAMissedDayOpensWithAVideo()
	{
		StartGame();
		// Overrides the current date that the calendar and daily missions use.
		Gman.today = December13;
		// Visiting the stadium both marks its guide as seen and records today as the last visit.
		Click("SuperstarStadium");
		Assert.Contains("DailyMissionGuide", Gman.PlayerData.seenGuideItems);
		Assert.Equal(Gman.GetServerOrDeviceTime().Date, Gman.PlayerData.superstarStadiumLastVisitDate.Date);
		Click("Canvas/SuperstarStadiumMenu/Calendar");
		Assert.Equal("December", TextOf("Canvas/CalendarMenu/Month"));
		// the featured replay is looked up for today's mission of the calendar
		Assert.Contains("creating replay query for cal_frosty_duel", log);

		// Thirty frames let the mission card animate in before its text is read.
		Click("Canvas/CalendarMenu/Calendar/Day13", 30);
		Assert.Equal("Frosty Duel", TextOf("Canvas/CalendarMenu/DailyMissionCard/Card/Title"));
		Assert.Equal("225", TextOf("Canvas/CalendarMenu/DailyMissionCard/Card/Prize"));
		// closed, and opened again while its background fades out: the background stays
		Click("Canvas/CalendarMenu/DailyMissionCard/Card/Close", 20);
		Click("Canvas/CalendarMenu/Calendar/Day13", 60);
		Assert.True(Shown("Canvas/CalendarMenu/DailyMissionCard/FadeBackground"));
		Click("Canvas/CalendarMenu/DailyMissionCard/Card/Play", 2);
		// The calendar mission puts the player in car 82.
		Assert.Equal(82, UnityEngine.Object.FindObjectOfType<ClassicScene>().cars[0].id);
		Click("StartButton", 1);
		WinRounds(UnityEngine.Object.FindObjectOfType<ClassicScene>(), 5);
		Assert.Equal("225", TextOf("Canvas/MissionReward/NormalReward/Coins"));
		Click("Canvas/MissionReward/NormalReward", 5);

		// Completed daily missions are stored as the bare day offset.
		Assert.Contains(Gman.MissionOffsetForDate(December13), Gman.PlayerData.completedDailyMissions);
		Assert.Same(Handler.calendarMenuObj, Handler.GetCurrentMenu());
		Assert.Same(Slot(13).checkmark, Slot(13).stateIcon.sprite);

		// Day 12 comes before today and is not done, so clicking it asks for a video. Button1
		// accepts and opens the day's mission card.
		Click("Canvas/CalendarMenu/Calendar/Day12", 2);
		Click("Canvas/UnlockDailyMissionPopup(Clone)/Button1", 30);
		// Unlocked days are stored as mission ids, which are 20100 plus the offset. An offset of
		// 3000 would be stored as 23100.
		Assert.Contains(20100 + Gman.MissionOffsetForDate(December13.AddDays(-1)), Gman.PlayerData.unlockedDailyMissions);
		Assert.Equal("The Naughty List", TextOf("Canvas/CalendarMenu/DailyMissionCard/Card/Title"));
	}

	/// <summary>
	/// Checks that the default daily challenge counts the matches that fit it and pays out when the
	/// player returns to the menu.
	/// </summary>
	[Fact]
	public void ADailyChallengeCountsTheMatchesThatFitAndPaysOnTheMenu()
	{
		StartGame();
		Serializer.DailyChallenge challenge = Gman.CurrentDailyChallenge;
		Assert.Equal("win_x_matches_in_classic", challenge.descriptionKey);
		Click("1P");
		Click("Classic");
		Click("Canvas/CarSelection/CarsBlue/Content/Car7", 1);
		Click("Canvas/CarSelection/Play", 2);
		ClassicScene scene = UnityEngine.Object.FindObjectOfType<ClassicScene>();
		// The fresh challenge needs two wins, so it starts at "0/2".
		Assert.Equal("0/2", TextOf("Canvas/DailyChallenge/Content/Progress/Count"));
		Click("StartButton", 1);
		WinRounds(scene, 5);
		Assert.Equal("1/2", TextOf("Canvas/DailyChallenge/Content/Progress/Count"));

		// Retry replays the same scene, so the second win completes the challenge and records its
		// IdKey.
		Click("Canvas/EndPanel/RetryButton", 1);
		WinRounds(scene, 5);
		Assert.True(Shown("Canvas/DailyChallenge/Content/Completed"));
		Assert.Equal(1, Gman.PlayerData.statistics.DailyChallengesCompleted);
		Assert.Contains(challenge.IdKey(), Gman.PlayerData.completedDailyChallenges);

		// The reward popup shows up on the menu after the match, not in the match itself.
		Click("Canvas/EndPanel/MenuButton", 3);
		Assert.Equal("140", TextOf("Canvas/DailyChallengeRewardPopup(Clone)/Button1/Text1"));
		int coins = Gman.PlayerData.coins;
		Click("Canvas/DailyChallengeRewardPopup(Clone)/Button1", 2);
		Assert.Equal(coins + 140, Gman.PlayerData.coins);
	}

	/// <summary>
	/// Checks that smashed helmets, flawless wins and enemies pushed into water each count toward
	/// their own challenge.
	/// </summary>
	[Fact]
	public void SmashedHelmetsFlawlessWinsAndDrownedEnemiesCountForTheirChallenges()
	{
		StartGame();
		// Puts the challenge with that description key directly into the save, so the next match
		// counts toward it.
		Gman.PlayerData.dailyChallenge = Challenge("crash_x_helmets");
		Click("1P");
		Click("Classic");
		Click("Canvas/CarSelection/CarsBlue/Content/Car7", 1);
		Click("Canvas/CarSelection/Play", 2);
		ClassicScene scene = UnityEngine.Object.FindObjectOfType<ClassicScene>();
		Click("StartButton", 1);
		WinRounds(scene, 5);
		// One smashed helmet per won round gives 5 after five rounds.
		Assert.Equal(5, Gman.CurrentDailyChallenge.endConditions[0].amountComplete);

		Gman.PlayerData.dailyChallenge = Challenge("win_x_matches_flawless");
		Click("Canvas/EndPanel/RetryButton", 1);
		WinRounds(scene, 5);
		// A match of five rounds without a loss counts as one flawless win.
		Assert.Equal(1, Gman.CurrentDailyChallenge.endConditions[0].amountComplete);

		Gman.PlayerData.dailyChallenge = Challenge("push_x_enemies_to_water");
		Click("Canvas/EndPanel/RetryButton", 1);
		// The player's own car drowning adds to KilledByWater but not to the challenge. Only the
		// enemy drowning counts.
		DrownInSuddenDeath(scene.cars[0]);
		Assert.Equal(1, Gman.PlayerData.statistics.KilledByWater);
		Assert.Equal(0, Gman.CurrentDailyChallenge.endConditions[0].amountComplete);
		DrownInSuddenDeath(scene.cars[1]);
		Assert.Equal(1, Gman.CurrentDailyChallenge.endConditions[0].amountComplete);
	}

	/// <summary>
	/// Checks that a generated collector mission is won by picking up its items one after another.
	/// </summary>
	[Fact]
	public void AGeneratedCollectorMissionIsWonByPickingUpItsItemsOneAfterAnother()
	{
		StartGame();
		Serializer.Mission mission = null;
		// Tries seeds one by one and stops at the first seed whose generated daily mission has
		// CollectItems as its first end condition.
		for (int seed = 1; mission == null; seed++)
		{
			Serializer.Mission m = Gman._missionGenerator.GetDaily(new DateTime(2026, 12, 13), seed);
			if (m.endConditions[0].type == Serializer.Mission.EndConditionType.CollectItems)
			{
				mission = m;
			}
		}
		KothScene scene = PlayMission<KothScene>(mission);
		int items = mission.endConditions[0].amountRequired;
		for (int i = 0; i < items; i++)
		{
			// The count grows by one with each pickup, so it must equal the number of pickups done
			// so far.
			Assert.Equal(i, Gman.currentMission.endConditions[0].amountComplete);
			// Reports the present pickup touching the body of the player's car, which counts as
			// collecting it.
			Player.Execute("touch PresentPickUp(Clone) " + scene.cars[0].name + "/Body");
			Player.RunFrames(2);
		}
		Assert.True(Gman.currentMission.completed);
	}

	// Waits for the arena's water to come up in sudden death and puts the car's helmet under.
	static void DrownInSuddenDeath(CarBehavior car)
	{
		// Checks for the Water object every 60 frames, at most 60 times, because the water only
		// appears once sudden death has begun.
		for (int i = 0; i < 60 && UnityEngine.GameObject.Find("Water") == null; i++)
		{
			Player.RunFrames(60);
		}
		// A helmet touching the water drowns that car. RoundFrames then lets the round end.
		Player.Execute("touch " + car.name + "/Helmet Water");
		Player.RunFrames(RoundFrames);
	}

	static Serializer.DailyChallenge Challenge(string descriptionKey)
	{
		// Array.Find returns the first static challenge whose key matches, or null if none does,
		// in which case this call throws.
		return System.Array.Find(StaticDataObjects.DailyChallenges, c => c.descriptionKey == descriptionKey).instantiatedChallenge();
	}

	/// <summary>
	/// Checks that each pool costs exactly its price to open and stays open after a restart.
	/// </summary>
	[Fact]
	public void APoolOpensForExactlyItsPriceAndStaysOpenAfterARestart()
	{
		StartGame();
		// The prices are listed in the order of MissionPoolType values, which is also the order of
		// the ring.
		int[] prices = { 0, 5, 20, 10, 20, 5, 5 };
		for (int i = 0; i < prices.Length; i++)
		{
			Assert.Equal(prices[i], Pool((Serializer.MissionPoolType)i).unlockPrice);
		}
		Click("1P");
		Click("Stadiums");
		MissionPoolMenu menu = Handler.missionMenuObj.GetComponent<MissionPoolMenu>();
		// Moving to item -1 wraps around to the last pool on the ring, which is the robots
		// stadium.
		menu.ringView.MoveToItem(-1);
		Assert.Equal(Serializer.MissionPoolType.RobotsStadium, menu.ringView.CurrentPool.id);
		Gman.PlayerData.keys = 5;
		// Five keys against a price of 5: an exact balance is enough and leaves 0.
		menu.UnlockSelectedMissionPool();
		Assert.Equal(0, Gman.PlayerData.keys);

		// The unlock and the key balance are read back after a restart, so both were saved.
		RestartGame();
		Assert.True(Pool(Serializer.MissionPoolType.RobotsStadium).lockOpened);
		Assert.False(Pool(Serializer.MissionPoolType.DinosaursStadium).lockOpened);
		Assert.Equal(0, Gman.PlayerData.keys);
	}

	/// <summary>
	/// Checks that missions open in order, that a locked one can be skipped once a day, and that
	/// the hardcore set opens after the whole pool is done.
	/// </summary>
	[Fact]
	public void MissionsOpenInOrderAndTheHardcoreSetOpensAfterThePool()
	{
		StartGame();
		OpenClassicMissions();
		Serializer.MissionPool classic = Gman.CurrentMissionPool;
		Assert.False(Gman.IsMissionLocked(classic.missions[0]));
		Assert.True(Gman.IsMissionLocked(classic.missions[1]));
		Assert.True(Gman.IsMissionLocked(classic.missions[1].hardcoreVersion));

		// before the pool is done the hardcore button only explains itself
		Click("Canvas/MissionMenu/Hardcore", 2);
		Assert.Equal("Hardcore", TextOf("Canvas/InfoPopup(Clone)/Title"));
		Click("Canvas/InfoPopup(Clone)/Button1", 2);

		// a locked mission is skipped with a video, once a day
		Click("Canvas/MissionMenu/Missions/MissionCard2/Skip", 2);
		// Watching the video unlocks the second mission. The skip is then gone from the third card
		// for that day.
		Click("Canvas/SkipMissionPopup(Clone)/Button1", 3);
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.False(Shown("Canvas/MissionMenu/Missions/MissionCard3/Skip"));

		// the last mission of the pool completed: back on the list the cards turn to the hardcore set
		foreach (Serializer.Mission mission in classic.missions)
		{
			Gman.MissionCompleted(mission);
		}
		// Completing every mission makes missionsUnlocked one more than the number of missions.
		Assert.Equal(classic.missions.Count + 1, classic.missionsUnlocked);
		// The list reads the current mission when it opens. A completed one from this pool makes
		// it flip its cards to the hardcore set.
		Gman.currentMission = classic.missions[5].instantiatedMission();
		Gman.currentMission.completed = true;
		Click("Canvas/MissionMenu/Back");
		// 180 frames let the card flip animation finish. The zero y angle checked below, to three
		// decimals, confirms the cards are flat.
		Click("Canvas/MissionPoolMenu/Play", 3 * 60);
		MissionRingView ring = UnityEngine.Object.FindObjectOfType<MissionRingView>();
		Assert.True(ring.hardcoreMissionsOn);
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard1/Hardcore"));
		Assert.Equal(0f, Player.FindPath("Canvas/MissionMenu/Missions/MissionCard1").transform.localEulerAngles.y, 3);
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard1/PlayButton"));
		Assert.True(Shown("Canvas/MissionMenu/Missions/MissionCard2/Lock"));
		// The Normal button is usable so that the player can switch back to the normal set.
		Assert.True(Player.FindPath("Canvas/MissionMenu/Normal").GetComponent<Button>().interactable);

		Gman.MissionCompleted(classic.missions[0].hardcoreVersion);
		// The hardcore set has its own unlock counter. It grows here while missionsUnlocked stays
		// as it was.
		Assert.Equal(2, classic.hardcoreMissionsUnlocked);
		Assert.False(Gman.IsMissionLocked(classic.missions[1].hardcoreVersion));
		Assert.Equal(classic.missions.Count + 1, classic.missionsUnlocked);
	}

	/// <summary>
	/// Checks the coin rewards: the first-time amount, then the repeat amount, with the video
	/// doubling each.
	/// </summary>
	[Fact]
	public void RewardsPayTheFirstTimeAmountThenTheRepeatAmountAndTheVideoDoublesThem()
	{
		StartGame();
		Serializer.Mission mission = Gman.resourceManager.GetMission(17);
		// The first win of mission 17 pays 200, or 400 with the video. Taking the doubled reward
		// also opens car 62.
		ClassicScene scene = PlayMission(mission);
		WinRounds(scene, 5);
		Assert.Equal("200", TextOf("Canvas/MissionReward/NormalReward/Coins"));
		Assert.Equal("400", TextOf("Canvas/MissionReward/DoubleReward/Coins"));
		int coins = Gman.PlayerData.coins;
		Click("Canvas/MissionReward/DoubleReward", 3);
		Assert.Equal(coins + 400, Gman.PlayerData.coins);
		Assert.Contains(62, Gman.PlayerData.openCarIds);

		// played again: the repeat amount, doubled by the golden helmet
		Gman.PlayerData.openHelmetIds.Add(999);
		scene = PlayMission(mission);
		WinRounds(scene, 5);
		Assert.Equal("100", TextOf("Canvas/MissionReward/NormalReward/Coins"));
		Assert.Equal("200", TextOf("Canvas/MissionReward/DoubleReward/Coins"));
		coins = Gman.PlayerData.coins;
		Click("Canvas/MissionReward/NormalReward", 3);
		Assert.Equal(coins + 100, Gman.PlayerData.coins);

		// a daily mission pays 25 more, and its repeat the repeat amount
		Gman.PlayerData.openHelmetIds.Remove(999);
		// The reward methods read the mission's completion state, so the same daily object reports
		// 225 and 425 before MissionCompleted and 75 and 125 after it.
		Serializer.Mission daily = Gman.GetDailyMission(December13.Date);
		Assert.Equal(225, daily.CoinRewardAmount());
		Assert.Equal(425, daily.CoinRewardAmountWithAd());
		Gman.MissionCompleted(daily);
		Assert.Equal(75, daily.CoinRewardAmount());
		Assert.Equal(125, daily.CoinRewardAmountWithAd());
	}

	/// <summary>
	/// Checks that a mission can be completed by rounds won, by time survived, by items collected
	/// or by smashing the enemy leader.
	/// </summary>
	[Fact]
	public void EndConditionsCompleteAMissionByRoundsTimeItemsOrKills()
	{
		StartGame();
		// three rounds won complete it; the match still runs to its end for the reward
		ClassicScene classic = PlayMission(Gman.resourceManager.GetMission(26));
		// Mission 26 is complete after three won rounds, but the reward screen waits until two
		// more rounds end the match.
		WinRounds(classic, 3);
		Assert.True(Gman.currentMission.completed);
		Assert.False(Shown("Canvas/MissionReward"));
		WinRounds(classic, 2);
		Assert.True(Shown("Canvas/MissionReward"));

		// surviving the time
		KothScene koth = PlayMission<KothScene>(Gman.resourceManager.GetMission(25));
		// 1,680 frames are not enough to finish the timed mission 25. Ninety more frames complete
		// it.
		Player.RunFrames(28 * 60);
		Assert.False(Gman.currentMission.completed);
		Player.RunFrames(90);
		Assert.True(Gman.currentMission.completed);
		Assert.True(Shown("Canvas/MissionReward"));

		// the items of the round collected
		Serializer.Mission collect = Gman.resourceManager.GetMission(25);
		// Changes the round settings so that collecting three items, instead of surviving the
		// time, wins the round.
		collect.roundSettingsOverride.winByTime = false;
		collect.roundSettingsOverride.winByCollectingItems = true;
		collect.roundSettingsOverride.itemsToCollect = 3;
		koth = PlayMission<KothScene>(collect);
		// Each call counts one item. The completion is only seen after two frames.
		koth.ItemCollected(null);
		koth.ItemCollected(null);
		Assert.False(Gman.currentMission.completed);
		koth.ItemCollected(null);
		Player.RunFrames(2);
		Assert.True(Gman.currentMission.completed);

		// the enemy leader smashed, after the others
		koth = PlayMission<KothScene>(Gman.resourceManager.GetMission(205));
		// Smashes the second car in the list at most eight times, waiting 480 frames before each
		// smash. Checking that more than one car is left ensures there is still an enemy to hit.
		for (int smashed = 0; !Gman.currentMission.completed && smashed < 8; smashed++)
		{
			Player.RunFrames(8 * 60);
			Assert.True(koth.cars.Count > 1);
			Smash(koth, koth.cars[1]);
		}
		Assert.True(Gman.currentMission.completed);
		Player.RunFrames(RoundFrames);
		Assert.True(Shown("Canvas/MissionReward"));
	}

	/// <summary>
	/// Checks that a failed mission gives no reward, or in a flawless mission restarts the match,
	/// and stays open to play.
	/// </summary>
	[Fact]
	public void AFailedMissionEndsUnrewardedOrStartsOverAndStaysToPlay()
	{
		StartGame();
		// a lost match ends on the end panel; back on the list the mission is still to play
		OpenClassicMissions();
		Click("Canvas/MissionMenu/Missions/MissionCard1/PlayButton", 2);
		ClassicScene scene = UnityEngine.Object.FindObjectOfType<ClassicScene>();
		Click("StartButton", 1);
		// Each Hit here smashes the player's own helmet, so five rounds lose the match.
		for (int i = 0; i < 5; i++)
		{
			Hit(scene.cars[0], scene.cars[1]);
			Player.RunFrames(RoundFrames);
		}
		Assert.False(Shown("Canvas/MissionReward"));
		Assert.Equal("You lose!", TextOf("Canvas/EndPanel/Result"));
		Assert.True(log.Exists(line => line.Contains("Mission:Failed:mission_name_1")));
		Click("Canvas/EndPanel/MenuButton", 3);
		Assert.Same(Handler.missionSelectionMenuObj, Handler.GetCurrentMenu());
		Assert.Empty(Pool(Serializer.MissionPoolType.ClassicStadium).finishedMissionIds);
		// After the loss, the failed mission stays current and no mission is recorded as finished.
		Assert.Equal(1, Gman.currentMission.id);

		// a round lost in a flawless mission fails it, and the match starts over
		scene = PlayMission(Gman.resourceManager.GetMission(503));
		WinRounds(scene, 1);
		Hit(scene.cars[0], scene.cars[1]);
		Assert.True(Gman.currentMission.HasFailed());
		Assert.True(log.Exists(line => line.Contains("Mission:Failed:mission_name_503")));
		Player.RunFrames(RoundFrames);
		Assert.False(Gman.currentMission.HasFailed());
		Assert.Equal("0", TextOf("Canvas/HudPanel/P1Score"));
		Assert.False(Shown("Canvas/EndPanel"));
	}

	/// <summary>
	/// Checks that the generator gives each day the same mission after a restart, mostly common
	/// with some rare.
	/// </summary>
	[Fact]
	public void TheGeneratorGivesEachDayTheSameMissionMostlyCommonSomeRare()
	{
		StartGame();
		// The December13 day has a hand-made calendar mission. Later days are generated.
		Assert.False(Gman.GetDailyMission(December13.Date).isRandomMission);
		DateTime day = new DateTime(2027, 3, 1);
		Serializer.Mission first = Gman.GetDailyMission(day);
		Assert.True(first.isRandomMission);
		// A generated mission's id is 20100 plus its day offset.
		Assert.Equal(20100 + Gman.MissionOffsetForDate(day), first.id);
		Assert.Equal(day, first.date);

		int rare = 0;
		// Over 300 generated days none is legendary, and the rare count must lie between 25 and
		// 65, roughly 8 to 22 percent.
		for (int i = 0; i < 300; i++)
		{
			Serializer.Mission mission = Gman.GetDailyMission(day.AddDays(i));
			Assert.NotEqual(Rarity.Legendary, mission.rarity);
			if (mission.rarity == Rarity.Rare)
			{
				rare++;
			}
		}
		Assert.InRange(rare, 25, 65);

		string name = first.missionName;
		int cars = first.carPoolP2.Count;
		// After a restart the same day gives the same name, car pool and levels, so generation
		// depends only on the day.
		RestartGame();
		Serializer.Mission again = Gman.GetDailyMission(day);
		Assert.Equal(name, again.missionName);
		Assert.Equal(cars, again.carPoolP2.Count);
		Assert.Equal(first.levelPool.ToArray(), again.levelPool.ToArray());

		// a generated king of the hill mission names its pools in the player's language
		OpenCalendar(day.AddHours(12));
		// Thirty frames let the mission card animate in before its title is read.
		Click("Canvas/CalendarMenu/Calendar/Day1", 30);
		Assert.Equal("Farmers vs Aliens", TextOf("Canvas/CalendarMenu/DailyMissionCard/Card/Title"));
	}

	/// <summary>
	/// Checks that a mission served by the game server replaces the generated one for its day only.
	/// </summary>
	[Fact]
	public void ADayOfTheGameServerReplacesTheLayoutOrTheGenerator()
	{
		DateTime day = new DateTime(2027, 3, 2);
		Serializer.Mission served = new Serializer.Mission();
		served.date = day;
		// The offset is counted in days from a base date, and the id follows the same
		// 20100-plus-offset scheme.
		served.dayOffset = (day - new DateTime(2016, 4, 26)).Days;
		served.id = 20100 + served.dayOffset;
		served.missionName = "cal_frosty_duel";
		// Writes the local server fixture with the encoded mission in its title data before the
		// game starts, so StartGame finds it.
		Directory.CreateDirectory(dataPath);
		File.WriteAllText(Path.Combine(dataPath, "playfab-server.json"),
			"{\"NextId\":1,\"TitleData\":{\"missions\":\"" + served.EncodedMission() + "\"},\"Accounts\":[]}");

		StartGame();
		// Waits for the log line that shows the served mission has been read.
		RunUntil(() => log.Exists(line => line.StartsWith("Found daily mission")));
		Assert.Equal("cal_frosty_duel", Gman.GetDailyMission(day).missionName);
		// The following day has no served mission, so it is still generated.
		Assert.True(Gman.GetDailyMission(day.AddDays(1)).isRandomMission);
	}

	/// <summary>
	/// Checks how the calendar lays out its month and how it marks done, opened, missed and future
	/// days.
	/// </summary>
	[Fact]
	public void TheCalendarLaysOutItsMonthAndMarksDoneOpenedAndMissedDays()
	{
		StartGame();
		// Noon on the 10th, so days 1 to 9 are past and day 11 is in the future.
		DateTime today = new DateTime(2027, 2, 10, 12, 0, 0);
		// Marks day 3 as done and day 5 as unlocked by video.
		Gman.PlayerData.completedDailyMissions.Add(Gman.MissionOffsetForDate(today.AddDays(-7)));
		Gman.PlayerData.unlockedDailyMissions.Add(20100 + Gman.MissionOffsetForDate(today.AddDays(-5)));
		OpenCalendar(today);

		Transform grid = Player.FindPath("Canvas/CalendarMenu/Calendar").transform;
		// The grid always has 42 slots, six rows of seven. Here one leading disabled slot puts day
		// N at child N, and slots after day 28 are disabled.
		Assert.Equal(42, grid.childCount);
		Assert.Equal("DisabledSlot(Clone)", grid.GetChild(0).name);
		Assert.Equal("Day1", grid.GetChild(1).name);
		Assert.Equal("Day28", grid.GetChild(28).name);
		Assert.Equal("DisabledSlot(Clone)", grid.GetChild(29).name);
		Assert.Equal("February", TextOf("Canvas/CalendarMenu/Month"));

		// Done days show a checkmark and an opened day shows no icon. A missed day shows the video
		// icon, and today is selected with no icon.
		Assert.Same(Slot(3).checkmark, Slot(3).stateIcon.sprite);
		Assert.False(Slot(5).stateIcon.gameObject.activeSelf);
		Assert.Same(Slot(9).videoIcon, Slot(9).stateIcon.sprite);
		Assert.False(Slot(10).stateIcon.gameObject.activeSelf);
		Assert.True(Slot(10).IsSelected);
		Assert.False(Slot(11).GetComponent<Button>().interactable);

		// a missed day asks for a video; a later day opens nothing
		Click("Canvas/CalendarMenu/Calendar/Day9", 2);
		Assert.True(Shown("Canvas/UnlockDailyMissionPopup(Clone)"));
		// Button2 declines the video, so day 9 stays closed.
		Click("Canvas/UnlockDailyMissionPopup(Clone)/Button2", 2);
		// Day 11 is not interactable, so its click handler is called directly. No card opens for a
		// future day.
		Slot(11).OnClickSlot();
		Player.RunFrames(30);
		Assert.False(Shown("Canvas/CalendarMenu/DailyMissionCard/Card"));

		OpenCalendar(December13);
		grid = Player.FindPath("Canvas/CalendarMenu/Calendar").transform;
		// December starts one column later than February, so day 1 moves to child 2.
		Assert.Equal("DisabledSlot(Clone)", grid.GetChild(1).name);
		Assert.Equal("Day1", grid.GetChild(2).name);
	}

	/// <summary>
	/// Checks that daily challenges respect their prerequisites, skip a recently completed kind,
	/// and count only the matches they name.
	/// </summary>
	[Fact]
	public void DailyChallengesFollowTheirPrerequisitesAndSkipRecentCompletions()
	{
		StartGame();
		// Two names are added by hand and each of the 20 updates below appends one, which gives 22
		// more.
		int given = Gman.PlayerData.previousDailyChallenges.Count + 22;
		Gman.PlayerData.previousDailyChallenges.Add("a");
		Gman.PlayerData.previousDailyChallenges.Add("b");
		// With this completion recorded, the classic-wins challenge is not offered again, and with
		// fewer completions only challenges needing none are offered.
		Gman.PlayerData.completedDailyChallenges.Add(StaticDataObjects.DailyChallenges[0].instantiatedChallenge().IdKey());
		for (int i = 0; i < 20; i++)
		{
			Gman.UpdateDailyChallenge(true);
			Serializer.DailyChallenge challenge = Gman.CurrentDailyChallenge;
			Assert.Equal(0, challenge.completedChallengesRequired);
			Assert.NotEqual("win_x_matches_in_classic", challenge.descriptionKey);
			// Each new challenge runs until midnight at the end of today.
			Assert.Equal(Gman.GetServerOrDeviceTime().Date.AddDays(1), challenge.deadline);
		}
		Assert.Equal(given, Gman.PlayerData.previousDailyChallenges.Count);

		// enough completed challenges, but the headshot challenge also needs a shooting car
		for (int i = 0; i < 8; i++)
		{
			Gman.PlayerData.completedDailyChallenges.Add("done" + i);
		}
		bool headshots = false;
		for (int i = 0; i < 40; i++)
		{
			Gman.UpdateDailyChallenge(true);
			Assert.NotEqual("shoot_x_headshots_with_any_shooting_vehicle", Gman.CurrentDailyChallenge.descriptionKey);
		}
		// With car 129 opened, the headshot challenge turns up within 40 draws.
		Gman.PlayerData.openCarIds.Add(129);
		for (int i = 0; i < 40 && !headshots; i++)
		{
			Gman.UpdateDailyChallenge(true);
			headshots = Gman.CurrentDailyChallenge.descriptionKey == "shoot_x_headshots_with_any_shooting_vehicle";
		}
		Assert.True(headshots);

		// each completion of a kind asks for one more win
		Gman.PlayerData.completedDailyChallenges.Add("win_x_matches_in_classic%0%0%0");
		Assert.Equal(4, StaticDataObjects.DailyChallenges[0].instantiatedChallenge().requirement);

		// it counts only in the matches it names: not in a mission, not in another arena
		Serializer.DailyChallenge arena = StaticDataObjects.DailyChallenges[4].instantiatedChallenge();
		// Sets up a single-player match against the AI on the arena the challenge names.
		GameManager.MatchSettings settings = Gman.matchSettings;
		settings.p1AIOn = false;
		settings.p2AIOn = true;
		settings.level = arena.requiredArenaID;
		// While a mission is active, wins do not count toward the challenge.
		Gman.currentMission = Gman.resourceManager.GetMission(1);
		Gman.currentMission.active = true;
		arena.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.WinGames, 1);
		Assert.Equal(0, arena.status);
		Gman.currentMission.active = false;
		// A win on a different arena does not count either. Only the named arena counts.
		settings.level = arena.requiredArenaID + 1;
		arena.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.WinGames, 1);
		Assert.Equal(0, arena.status);
		settings.level = arena.requiredArenaID;
		arena.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.WinGames, 1);
		Assert.Equal(1, arena.status);
	}

	static Serializer.MissionPool Pool(Serializer.MissionPoolType type)
	{
		// Searches the saved pools linearly and returns null when no pool has that id.
		foreach (Serializer.MissionPool pool in Gman.PlayerData.missionPools)
		{
			if (pool.id == type)
			{
				return pool;
			}
		}
		return null;
	}

	static void OpenClassicMissions()
	{
		Click("1P");
		Click("Stadiums");
		Click("Canvas/MissionPoolMenu/Play");
	}

	// The menu put up on the calendar, as after a match, on the given day.
	static void OpenCalendar(DateTime today)
	{
		// Setting the stored screen order before reloading makes the Menu scene open on the
		// calendar. Five frames let the layout build.
		Gman.today = today;
		Gman.initialMenuOrder = new List<Utils.Menus> { Utils.Menus.Main, Utils.Menus.SuperstarStadium, Utils.Menus.Calendar };
		SceneManager.LoadScene("Menu");
		Player.RunFrames(5);
	}

	static CalendarSlot Slot(int day)
	{
		// Calendar slots are named "Day" plus the day of the month.
		return Player.FindPath("Canvas/CalendarMenu/Calendar/Day" + day).GetComponent<CalendarSlot>();
	}

	// The mission loaded as the mission card plays it, and started.
	static ClassicScene PlayMission(Serializer.Mission mission)
	{
		return PlayMission<ClassicScene>(mission);
	}

	static T PlayMission<T>(Serializer.Mission mission) where T : BaseScene
	{
		// Puts a fresh instance of the mission on GameManager and marks it active, then sets up a
		// human player 1 against an AI player 2 outside demo mode.
		Gman.currentMission = mission.instantiatedMission();
		Gman.currentMission.active = true;
		Gman.matchSettings.p1AIOn = false;
		Gman.matchSettings.p2AIOn = true;
		Gman.matchSettings.demoMode = false;
		SceneManager.LoadScene("Game");
		// Two frames let the Game scene load before the start button is clicked.
		Player.RunFrames(2);
		Click("StartButton", 1);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// Player 1 smashes player 2's helmet, round after round.
	static void WinRounds(ClassicScene scene, int rounds)
	{
		for (int i = 0; i < rounds; i++)
		{
			// Reports the helmet of player 2 touching player 1's body, which smashes it.
			Hit(scene.cars[1], scene.cars[0]);
			Player.RunFrames(RoundFrames);
		}
	}

	static void Hit(CarBehavior victim, CarBehavior by)
	{
		// A helmet touching the other car's body ends the round in favour of that car.
		Player.Execute("touch " + victim.name + "/Helmet " + by.name + "/Body");
		Player.RunFrames(1);
	}

	static void Smash(KothScene scene, CarBehavior enemy)
	{
		// The player's car is always first in the scene's car list.
		Hit(enemy, scene.cars[0]);
	}
}
