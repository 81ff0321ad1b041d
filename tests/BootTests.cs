using System.IO;
using UnityHost;
using Xunit;

/// <summary>
/// Jobs 1 and 2: the start, the save and its loading.
/// </summary>
public class BootTests : EngineTest
{
	[Fact]
	public void FirstStartMakesTheSaveAndStartCoinsAndASecondStartLoadsItWithoutThemAgain()
	{
		StartGame();
		GameManager gman = GameManager.Instance;
		Assert.True(gman.FirstRun);
		MenuHandler menus = UnityEngine.GameObject.Find("Canvas").GetComponent<MenuHandler>();
		Assert.Same(menus.mainMenuObj, menus.GetCurrentMenu());
		Assert.Equal(1500, gman.PlayerData.coins);
		Assert.Equal(7, gman.PlayerData.missionPools.Count);
		Assert.NotNull(gman.PlayerData.dailyChallenge);
		Assert.True(File.Exists(Path.Combine(dataPath, "gamedatau")));

		RestartGame();
		gman = GameManager.Instance;
		Assert.False(gman.FirstRun);
		Assert.Equal(PlayfabManager.LoginResult.OldAccount, gman.PlayfabManager.loginResult);
		Assert.Equal(1500, gman.PlayerData.coins);
		Assert.True(File.Exists(Path.Combine(dataPath, "backup1")));
	}

	[Fact]
	public void QuittingSavesAndAnOlderSaveGetsItsVersionFixes()
	{
		StartGame();
		GameManager.Instance.PlayerData.keys = 3;
		RestartGame();
		Assert.Equal(3, GameManager.Instance.PlayerData.keys);
		Assert.Equal("1.25", GameManager.Instance.PlayerData.saveVersion);

		// a save older than 1.18.3 predates the compensation for the lost old save file
		GameManager.Instance.PlayerData.saveVersion = "1.17";
		GameManager.Instance.SaveGame();
		RestartGame();
		Assert.Equal(1500 + 1000, GameManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void AStartGoesOnWithAnUnreadableSaveOrADailyChallengeArenaAlreadyLoaded()
	{
		// a new day's challenge in the player's one arena loads it before the start caches it
		StartGame();
		Serializer.PlayerDataObject data = GameManager.Instance.PlayerData;
		data.previousDailyChallenges.AddRange(new[] { "a", "b" });
		data.completedDailyChallenges.AddRange(new[] { "win_x_matches_in_classic%0%0%0", "get_score_x_in_koth%0%0%0", "crash_x_helmets%0%0%0", "win_x_games_in_classic_with_y%7%0%0" });
		data.dailyChallenge.deadline = new System.DateTime(2020, 1, 1);
		data.openCarIds.Clear();
		data.openCarIds.Add(7);
		data.openLevelIds.Clear();
		data.openLevelIds.Add(1);
		RestartGame();
		Assert.Equal(1, GameManager.Instance.PlayerData.dailyChallenge.requiredArenaID);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));

		// a save that cannot be read starts the game over instead of stopping the start
		RestartGame(() => File.WriteAllText(Path.Combine(dataPath, "gamedatau"), "not a save"));
		Assert.True(GameManager.Instance.FirstRun);
		Assert.Equal(7, GameManager.Instance.PlayerData.missionPools.Count);
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
	}
}
