/*
 * Checks the start-up services through what they leave behind: GameManager's time and connection
 * state, PlayerData fields and lines in the shared log. Environment variables such as NTP_PORT and
 * STORE_SOFTWARE_VERSION steer what the services answer, so each test that sets one restores it in
 * a finally block. RestartGame, with an optional callback that edits files under dataPath first,
 * shows what a second start makes of the saved state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 3 to 7: network time, the game server, geo-location and store version, notifications and
/// analytics, all reached through the start.
/// </summary>
public class ServicesTests : EngineTest
{
	[Fact]
	public void NetworkTimeComesFromTheTimeServerAndFallsBackToTheSavedReference()
	{
		StartGame();
		GameManager gman = GameManager.Instance;
		// The wait lasts until the time server has answered.
		RunUntil(() => gman.GetServerTime() != DateTime.MinValue);
		Assert.True(gman.HasInternetConnection());
		Assert.InRange((gman.GetServerOrDeviceTime() - DateTime.Now).TotalSeconds, -5, 5);
		// Saving keeps the time reference for the restart below.
		gman.SaveGame();

		string port = Environment.GetEnvironmentVariable("NTP_PORT");
		// Pointing NTP_PORT elsewhere leaves the time query without an answer.
		Environment.SetEnvironmentVariable("NTP_PORT", "9");
		try
		{
			RestartGame();
			gman = GameManager.Instance;
			Assert.False(gman.HasInternetConnection());
			// no answer: the saved reference carries the time on
			Assert.NotEqual(DateTime.MinValue, gman.GetServerTime());
			Assert.InRange((gman.GetServerOrDeviceTime() - DateTime.Now).TotalSeconds, -5, 5);
		}
		finally
		{
			// Restored even when an assertion fails; a null value removes the variable.
			Environment.SetEnvironmentVariable("NTP_PORT", port);
		}
	}

	[Fact]
	public void ItemsOfTheSaveAndOfTheGameServerAreReconciledBothWays()
	{
		StartGame();
		// The first start gives three items to the game server, one of them car 7, which was only
		// in the save.
		RunUntil(() => log.Count(l => l.StartsWith("giveItemsToCharacter successful")) == 3);
		Assert.Contains("Item driveahead.items.cars.7 Found in playerdata but not in PLayFab, adding item to PLayFab", log);

		GameManager.Instance.AddItemToPlayersCollection(Utils.ItemType.Car, 24, true);
		RunUntil(() => log.Count(l => l.StartsWith("giveItemsToCharacter successful")) == 4);

		// a new save on the same account gets the car back from the game server
		RestartGame(() =>
		{
			// Deleting the save and its backup forces a fresh save on the same account.
			System.IO.File.Delete(System.IO.Path.Combine(dataPath, "gamedatau"));
			System.IO.File.Delete(System.IO.Path.Combine(dataPath, "backup1"));
		});
		RunUntil(() => GameManager.Instance.PlayerData.openCarIds.Contains(24));
		Assert.Contains("Item driveahead.items.cars.24 Found in PLayFab but not in playerdata, adding item to playerdata", log);
	}

	[Fact]
	public void CountryCodeIsSavedAndANewerStoreVersionMeansAnUpdate()
	{
		Environment.SetEnvironmentVariable("STORE_SOFTWARE_VERSION", "1.26");
		try
		{
			StartGame();
			GameManager gman = GameManager.Instance;
			RunUntil(() => gman.PlayerData.countryCode != null && gman.daStoreInfo.currentStoreVersion != null);
			Assert.Equal("FI", gman.PlayerData.countryCode);
			// Store version 1.26 counts as newer than the running game, and 1.25 below does not.
			Assert.True(gman.daStoreInfo.updateAvailable);

			Environment.SetEnvironmentVariable("STORE_SOFTWARE_VERSION", "1.25");
			RestartGame();
			gman = GameManager.Instance;
			RunUntil(() => gman.daStoreInfo.currentStoreVersion != null);
			Assert.False(gman.daStoreInfo.updateAvailable);
		}
		finally
		{
			// Setting null removes the variable for later tests.
			Environment.SetEnvironmentVariable("STORE_SOFTWARE_VERSION", null);
		}
	}

	[Fact]
	public void EachStartCancelsTheLastFourNotificationsAndSchedulesFourNew()
	{
		StartGame();
		// A first start has nothing to cancel.
		Assert.DoesNotContain(log, l => l.StartsWith("LocalNotificationAndroid: CancelNotification"));
		// Each SendNotification line is reduced to "id@delay": the text after '(' up to the first
		// comma is the id, and the second comma field is the delay in seconds, which is one,
		// three, seven and fourteen days.
		string[] sent = log.Where(l => l.StartsWith("LocalNotificationAndroid: SendNotification")).Select(l => l.Substring(l.IndexOf('(') + 1).Split(',')[0] + "@" + l.Split(',')[1].Trim()).ToArray();
		Assert.Equal(new[] { "1@86400", "2@259200", "3@604800", "4@1209600" }, sent);
		// the start coins reach analytics
		Assert.Contains("GameAnalytics: NewResourceEvent(Source, \"Coins\", 1500, \"Reward\", \"StartCoins\")", log);

		log.Clear();
		RestartGame();
		string[] cancelled = log.Where(l => l.StartsWith("LocalNotificationAndroid: CancelNotification")).ToArray();
		// The second start cancels the four ids that the first start scheduled.
		Assert.Equal(new[] { "LocalNotificationAndroid: CancelNotification(1)", "LocalNotificationAndroid: CancelNotification(2)", "LocalNotificationAndroid: CancelNotification(3)", "LocalNotificationAndroid: CancelNotification(4)" }, cancelled);
		// The new notifications get new ids, so the fourteen-day one is now number 8.
		Assert.Contains(log, l => l.StartsWith("LocalNotificationAndroid: SendNotification(8, 1209600"));
	}
}
