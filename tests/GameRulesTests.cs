/*
 * Checks the rules the game relies on once it has started: comparing versions, the first daily
 * challenges, opening the mission pools, and reading player data from BinaryFormatter bytes. Each
 * test except the last calls StartGame first. It then works directly on GameManager.Instance and
 * its PlayerData, without going through the menus.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>
/// The rules the start rests on: versions, the daily challenge, the mission pools, and reading
/// saves.
/// </summary>
public class GameRulesTests : EngineTest
{
	[Fact]
	public void VersionsCompareByMajorAndMinor()
	{
		// Only major and minor count, so "1.18" is not older than "1.18.3". A null version is
		// older than any other, and "1.0" is not older than null.
		Assert.True(GameManager.VersionIsOlderThan("1.24", "1.25"));
		Assert.True(GameManager.VersionIsOlderThan("0.99", "1.0"));
		Assert.True(GameManager.VersionIsOlderThan(null, "1.0"));
		Assert.False(GameManager.VersionIsOlderThan("1.25", "1.25"));
		Assert.False(GameManager.VersionIsOlderThan("1.18", "1.18.3"));
		Assert.False(GameManager.VersionIsOlderThan("2.0", "1.99"));
		Assert.False(GameManager.VersionIsOlderThan("1.0", null));
	}

	[Fact]
	public void FirstDailyChallengesComeInOrderAndStayUntilTheirDeadline()
	{
		StartGame();
		GameManager gman = GameManager.Instance;
		Serializer.DailyChallenge first = gman.PlayerData.dailyChallenge;
		Assert.Equal(StaticDataObjects.DailyChallenges[0].descriptionKey, first.descriptionKey);
		Assert.True(first.deadline > gman.GetServerOrDeviceTime());

		// Without the flag, the current challenge is kept as the very same object. With true, the
		// next entry of the static list replaces it.
		gman.UpdateDailyChallenge();
		Assert.Same(first, gman.PlayerData.dailyChallenge);

		gman.UpdateDailyChallenge(true);
		Assert.Equal(StaticDataObjects.DailyChallenges[1].descriptionKey, gman.PlayerData.dailyChallenge.descriptionKey);
	}

	[Fact]
	public void OnlyTheClassicStadiumIsOpenAndCompletingItsLastOpenMissionOpensTheNext()
	{
		StartGame();
		GameManager gman = GameManager.Instance;
		Serializer.MissionPool classic = null;
		foreach (Serializer.MissionPool pool in gman.PlayerData.missionPools)
		{
			Assert.Equal(pool.id == Serializer.MissionPoolType.ClassicStadium, pool.lockOpened);
			if (pool.id == Serializer.MissionPoolType.ClassicStadium)
			{
				classic = pool;
			}
		}
		Assert.Equal(1, classic.missionsUnlocked);

		// A first completion sets missionCompletedForFirstTime and opens one more mission. A
		// repeat opens nothing but still adds to the MissionCompleted statistic.
		gman.MissionCompleted(classic.missions[0]);
		Assert.True(gman.missionCompletedForFirstTime);
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.Contains(classic.missions[0].id, classic.finishedMissionIds);

		// playing it again opens nothing more
		gman.MissionCompleted(classic.missions[0]);
		Assert.False(gman.missionCompletedForFirstTime);
		Assert.Equal(2, classic.missionsUnlocked);
		Assert.Equal(2, gman.PlayerData.statistics.MissionCompleted);
	}

	[Fact]
	public void AnOldSavesBytesReadBackAsPlayerData()
	{
		Serializer.PlayerDataObject old = new Serializer.PlayerDataObject();
		old.coins = 42;
		old.openCarIds.Add(0);
		old.openCarIds.Add(12);
		MemoryStream stream = new MemoryStream();
		// These bytes play the part of an older save written with BinaryFormatter.
		// DeserializeBytes must give back the same coins and open car ids.
		new BinaryFormatter().Serialize(stream, old);

		Serializer.PlayerDataObject read = new Serializer.PlayerDataDeserializer().DeserializeBytes(stream.ToArray());
		Assert.Equal(42, read.coins);
		Assert.Equal(new[] { 0, 12 }, read.openCarIds);
	}
}
