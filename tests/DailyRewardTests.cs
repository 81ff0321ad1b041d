using System;
using UnityHost;
using Xunit;

/// <summary>
/// Job 12: the daily login reward shown when the main menu is entered on a new day.
/// </summary>
public class DailyRewardTests : MenuTest
{
	// The reward plays 0.65 s after the popup opens, its counting ends 2 s later, the timer shows
	// 0.3 s after that.
	const int RewardFrames = 200;

	// A first start whose save says the last reward, day `day` of the streak, was taken `daysAgo`
	// days back.
	void StartAfterReward(int daysAgo, int day)
	{
		StartGame();
		Serializer.DailyReward reward = Gman.PlayerData.dailyReward;
		DateTime today = Gman.GetServerOrDeviceTime().Date;
		reward.consecutiveDays = day;
		reward.previousRewardDate = today.AddDays(-daysAgo);
		reward.nextRewardTime = today.AddDays(1 - daysAgo);
	}

	[Fact]
	public void ANewDayShowsThePopupThatPaysItsCoinsAndCountsDownToTheNextReward()
	{
		StartGame();
		Assert.False(Shown("Canvas/DailyRewardPopup(Clone)"));
		RestartGame();
		int coins = Gman.PlayerData.coins;
		Assert.Equal("100", TextOf("Canvas/DailyRewardPopup(Clone)/FirstDays/Day1/RewardLabel"));
		Assert.Equal("?", TextOf("Canvas/DailyRewardPopup(Clone)/FirstDays/Day5/RewardLabel"));
		Player.RunFrames(RewardFrames);
		Assert.Equal(coins + 100, Gman.PlayerData.coins);
		Assert.Equal(1, Gman.PlayerData.dailyReward.consecutiveDays);
		Assert.StartsWith(Str("next_reward_in") + " ", TextOf("Canvas/DailyRewardPopup(Clone)/TimeUntilReward/Label"));
		Assert.Equal(Gman.GetServerOrDeviceTime().Date.AddDays(1), Gman.PlayerData.dailyReward.nextRewardTime);

		Back(1);
		Assert.False(Shown("Canvas/DailyRewardPopup(Clone)"));

		// the same day again: no popup
		RestartGame();
		Player.RunFrames(60);
		Assert.False(Shown("Canvas/DailyRewardPopup(Clone)"));
		Assert.Equal(coins + 100, Gman.PlayerData.coins);
	}

	[Fact]
	public void TheStreakGoesOnFromYesterdayAndStartsAgainAfterAMissedDay()
	{
		StartAfterReward(1, 3);
		RestartGame();
		Assert.Equal(4, Gman.PlayerData.dailyReward.consecutiveDays);
		int coins = Gman.PlayerData.coins;
		Player.RunFrames(RewardFrames);
		Assert.Equal(coins + 250, Gman.PlayerData.coins);

		Gman.PlayerData.dailyReward.previousRewardDate = Gman.GetServerOrDeviceTime().Date.AddDays(-2);
		Gman.PlayerData.dailyReward.nextRewardTime = Gman.GetServerOrDeviceTime().Date.AddDays(-1);
		RestartGame();
		Assert.Equal(1, Gman.PlayerData.dailyReward.consecutiveDays);
	}

	[Fact]
	public void EveryFifthDayGivesAPrizeMachineItemAndTheNextDaysSlideIn()
	{
		StartAfterReward(1, 9);
		RestartGame();
		Assert.Equal("6", TextOf("Canvas/DailyRewardPopup(Clone)/NextDays/Day1/DayLabel"));
		Assert.Equal("?", TextOf("Canvas/DailyRewardPopup(Clone)/NextDays/Day5/RewardLabel"));
		Serializer.PlayerDataObject data = Gman.PlayerData;
		int owned = data.openCarIds.Count + data.openHelmetIds.Count + data.openLevelIds.Count;
		int coins = data.coins;
		int bolts = data.bolts;
		Player.RunFrames(60);

		Assert.Equal(Str("you_got"), TextOf("Canvas/WinPopup(Clone)/Title"));
		Assert.Equal(owned + 1, data.openCarIds.Count + data.openHelmetIds.Count + data.openLevelIds.Count);
		Assert.Equal(coins, data.coins);
		Assert.Equal(bolts, data.bolts);
		// the prize popup hides itself after its 3 s, when the days 11 to 15 slide in
		Player.RunFrames(RewardFrames);
		Assert.False(Shown("Canvas/WinPopup(Clone)"));
		Assert.Equal("11", TextOf("Canvas/DailyRewardPopup(Clone)/NextDaysSlidingIn/Day1/DayLabel"));
	}

	[Fact]
	public void AFifthDayPrizeAlreadyOwnedPaysBolts()
	{
		StartAfterReward(1, 4);
		foreach (ContentInfo[] items in new[] { Gman.resourceManager.carContentArray, Gman.resourceManager.helmetContentArray, Gman.resourceManager.levelContentArray })
		{
			foreach (ContentInfo item in items)
			{
				if (item.unlockedBy == Utils.UnlockedBy.SlotMachine)
				{
					Gman.AddItemToPlayersCollection(item.itemType, item.id, false, false);
				}
			}
		}
		RestartGame();
		int bolts = Gman.PlayerData.bolts;
		Player.RunFrames(60);
		Assert.Equal(bolts + 50, Gman.PlayerData.bolts);
		Assert.Equal("+50 " + Str("bolts"), TextOf("Canvas/WinPopup(Clone)/Description"));
	}
}
