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
}
