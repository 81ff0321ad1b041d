/*
 * Tests what entering a menu triggers: achievement conditions against PlayerData statistics, the
 * pendingAchievementPopups queue and the rate-us flag. Each test sets that state on Gman directly,
 * enters a menu with a Click on a menu button or with ReenterMainMenu, and reads the popups by
 * their paths and texts. Entering again afterwards shows that each unlock or popup happens only
 * once.
 */
using UnityHost;
using Xunit;

/// <summary>
/// Job 13: what entering a menu unlocks and shows: achievement items, pending popups, rate-us.
/// </summary>
public class UnlockTests : MenuTest
{
	[Fact]
	public void AMetAchievementConditionUnlocksItsCarWithAPopupOnce()
	{
		StartGame();
		// One short of the 50 completed missions that unlock car 55, so entering Settings unlocks
		// nothing.
		Gman.PlayerData.statistics.MissionCompleted = 49;
		Click("Canvas/MainMenu/BottomBar/Settings");
		Assert.False(Shown("Canvas/ItemUnlockedPopup(Clone)"));
		Assert.DoesNotContain(55, Gman.PlayerData.openCarIds);

		Gman.PlayerData.statistics.MissionCompleted = 50;
		// The condition is checked again when the main menu is entered, and now it is met.
		Click("Canvas/SettingsMenu/Back");
		Assert.Contains(55, Gman.PlayerData.openCarIds);
		// the arena of the same id has a condition of its own
		Assert.DoesNotContain(55, Gman.PlayerData.openLevelIds);
		Assert.Equal(Str("you_got"), TextOf("Canvas/ItemUnlockedPopup(Clone)/Title"));
		Assert.Equal(Gman.resourceManager.GetCarInfo(55).LocalizedName, TextOf("Canvas/ItemUnlockedPopup(Clone)/Description"));
		// The car's description is formatted with the value 0.
		Assert.Equal(string.Format(Str("shredder_description"), 0), TextOf("Canvas/ItemUnlockedPopup(Clone)/Text1"));
		Click("Canvas/ItemUnlockedPopup(Clone)/Button1", 1);
		Assert.False(Shown("Canvas/ItemUnlockedPopup(Clone)"));

		ReenterMainMenu();
		Assert.False(Shown("Canvas/ItemUnlockedPopup(Clone)"));
	}

	[Fact]
	public void PendingPopupsShowOnceInTheirOrder()
	{
		StartGame();
		Serializer.DailyChallenge challenge = Gman.PlayerData.dailyChallenge;
		// Three popups of different types are queued, a car, a level gift and the daily challenge.
		Gman.PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Car, 62, string.Empty));
		Gman.PlayerData.pendingAchievementPopups.Add(new Serializer.GiftItem(Serializer.Mission.RewardType.Level, 8, "your_gift", "gift"));
		Gman.PlayerData.pendingAchievementPopups.Add(challenge);
		Click("Canvas/MainMenu/BottomBar/Settings");
		// Entering the menu takes every popup off the queue, and they show one after another as
		// each is closed.
		Assert.Empty(Gman.PlayerData.pendingAchievementPopups);

		Assert.Equal(Gman.resourceManager.GetCarInfo(62).LocalizedName, TextOf("Canvas/ItemUnlockedPopup(Clone)/Description"));
		Assert.False(Shown("Canvas/GiftPopup(Clone)"));
		Click("Canvas/ItemUnlockedPopup(Clone)/Button1", 1);

		// the gift is unwrapped by its button, then collected
		Assert.Equal(Str("your_gift"), TextOf("Canvas/GiftPopup(Clone)/Title"));
		// The collect button stays hidden until the gift is unwrapped.
		Assert.False(Shown("Canvas/GiftPopup(Clone)/Button1"));
		Click("Canvas/GiftPopup(Clone)/GiftButton", 1);
		Assert.Equal(Str("you_got"), TextOf("Canvas/GiftPopup(Clone)/Title"));
		Assert.Equal(Str(Gman.GetLevel(8).nameKey), TextOf("Canvas/GiftPopup(Clone)/Text1"));
		Click("Canvas/GiftPopup(Clone)/Button1", 1);

		int coins = Gman.PlayerData.coins;
		// The amount is read from the challenge, so the check holds whatever reward it offers.
		string amount = challenge.CoinRewardAmount().ToString();
		Assert.Equal(amount, TextOf("Canvas/DailyChallengeRewardPopup(Clone)/Button1/Text1"));
		Click("Canvas/DailyChallengeRewardPopup(Clone)/Button1", 1);
		Assert.Equal(coins + challenge.CoinRewardAmount(), Gman.PlayerData.coins);
		Assert.False(Shown("Canvas/DailyChallengeRewardPopup(Clone)"));

		Click("Canvas/SettingsMenu/Back");
		// Returning to the main menu shows none of the popups again.
		Assert.False(Shown("Canvas/ItemUnlockedPopup(Clone)") || Shown("Canvas/GiftPopup(Clone)"));
	}

	[Fact]
	public void TheDailyChallengeRewardDoublesWithARewardedVideo()
	{
		StartGame();
		Serializer.DailyChallenge challenge = Gman.PlayerData.dailyChallenge;
		Gman.PlayerData.pendingAchievementPopups.Add(challenge);
		ReenterMainMenu();
		int coins = Gman.PlayerData.coins;
		// The second button offers twice the reward, and clicking it pays that doubled amount.
		Assert.Equal((challenge.CoinRewardAmount() * 2).ToString(), TextOf("Canvas/DailyChallengeRewardPopup(Clone)/Button2/Text2"));
		Click("Canvas/DailyChallengeRewardPopup(Clone)/Button2", 1);
		Assert.Equal(coins + 2 * challenge.CoinRewardAmount(), Gman.PlayerData.coins);
		Assert.False(Shown("Canvas/DailyChallengeRewardPopup(Clone)"));
	}

	[Fact]
	public void TheRateUsPromptShowsOnceWhenAskedFor()
	{
		StartGame();
		// Setting the flag asks for the prompt; showing it sets rateUsPopupShown, which keeps it
		// from showing again.
		Gman.showRateUsPopup = true;
		ReenterMainMenu();
		Assert.Equal(Str("rate_the_game"), TextOf("Canvas/RateUsPopup(Clone)/Description"));
		Assert.Equal(Str("sure"), TextOf("Canvas/RateUsPopup(Clone)/Button1/Text1"));
		Assert.True(Gman.PlayerData.rateUsPopupShown);
		Click("Canvas/RateUsPopup(Clone)/Button1", 1);
		// The first button opens the game's store page.
		Assert.Contains(log, l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
		Assert.False(Shown("Canvas/RateUsPopup(Clone)"));

		ReenterMainMenu();
		Assert.False(Shown("Canvas/RateUsPopup(Clone)"));
	}
}
