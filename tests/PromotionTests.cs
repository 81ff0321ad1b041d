/*
 * Tests the main menu's bobblehead promotions by swapping PromotionData.PromotionItems for small
 * hand-made or catalogue lists. A test then either re-enters the main menu and reads the bubble
 * after its swing-in, or calls Next to drive PromotionManager directly. The static catalogue is
 * captured in a field and put back in Dispose, so one test's list cannot leak into the next. Item
 * builds entries from an id and a priority plus optional setup, and Seen writes a player's view
 * history for the filters to act on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityHost;
using Utils;
using Xunit;

/// <summary>
/// Job 14: the bobblehead on the main menu and the promotions it picks.
/// </summary>
public class PromotionTests : MenuTest
{
	// The bobblehead swings in for 0.4 s before its bubble shows.
	const int AppearFrames = 40;

	/// <summary>
	/// Read when the test instance is built, before any test body replaces the list.
	/// </summary>
	readonly PromotionItem[] _catalogue = PromotionData.PromotionItems;

	public override void Dispose()
	{
		// The catalogue is restored before the base class tears the game down.
		PromotionData.PromotionItems = _catalogue;
		base.Dispose();
	}

	/// <summary>
	/// Setup runs after id and priority are set, so a test can change any other field of the item.
	/// </summary>
	static PromotionItem Item(int id, int priority, Action<PromotionItem> setup = null)
	{
		return PromotionItem.ItemWithAction(i =>
		{
			i.id = id;
			i.priority = priority;
			if (setup != null)
			{
				setup(i);
			}
		});
	}

	/// <summary>
	/// Overwrites any earlier view record for the same id.
	/// </summary>
	static void Seen(int id, int times, int lastIndex, DateTime lastDateTime)
	{
		PromotionSeenData seen = new PromotionSeenData();
		seen.times = times;
		seen.lastIndex = lastIndex;
		seen.lastDateTime = lastDateTime;
		Gman.PlayerData.seenPromotionItems[id] = seen;
	}

	/// <summary>
	/// Consumes the current pick before setting up the next, so each call moves the choice on; it
	/// returns null when no item passes the filters.
	/// </summary>
	static PromotionItem Next()
	{
		PromotionManager manager = Gman.PromotionManager;
		manager.ConsumeNextPromotionItem();
		manager.SetupNextPromotionItem();
		return manager.IsNextPromotionItemAvailable() ? manager.GetNextPromotionItem() : null;
	}

	[Fact]
	public void AFirstStartWelcomesWithAClassicMatchWhoseButtonStartsIt()
	{
		StartGame();
		Player.RunFrames(AppearFrames);
		Assert.Equal(Str("welcome_start_from_classic"), TextOf("Canvas/MainMenu/Bobblehead/Bubble/Text"));
		// The welcome item counts its first view as soon as it shows.
		Assert.Equal(1, Gman.PlayerData.seenPromotionItems[12].times);

		// The bubble's first button sets up a classic match against the AI and switches to the
		// main scene.
		Player.Execute("click Canvas/MainMenu/Bobblehead/Bubble/Button1");
		Assert.Equal(GameMode.Classic, Gman.matchSettings.gameMode);
		Assert.Equal(GameMode.Classic, Gman.selectedGameMode);
		Assert.False(Gman.matchSettings.demoMode);
		Assert.True(Gman.matchSettings.p2AIOn);
		Assert.Equal(Scenes.Main, Gman.activeScene);
	}

	[Fact]
	public void TheFiltersLeaveOutItemsAndTheFirstForcedOneInTheListWins()
	{
		StartGame();
		DateTime now = Gman.GetServerOrDeviceTime();
		// Clearing the history and setting the shared count to 5 gives the filters a known index.
		Gman.PlayerData.seenPromotionItems.Clear();
		Gman.PlayerData.seenPromotionItemsCount = 5;
		PromotionData.PromotionItems = new[]
		{
			Item(1, 10001, i => i.maxViewCount = 2),
			Item(2, 10002, i => i.minIndex = 6),
			Item(3, 10003, i => i.minShowDelay = 2),
			Item(4, 10004, i => i.minTimeBetweenShows = 600),
			Item(5, 10005, i => i.canShow = () => false),
			Item(6, 5),
			Item(7, 10000),
			Item(8, 20000)
		};
		// Item 1 has reached its two views, item 3 was last seen at index 3, and item 4 was shown
		// too recently for its minimum gap.
		Seen(1, 2, 0, now.AddDays(-1));
		Seen(3, 1, 3, now.AddDays(-1));
		Seen(4, 1, 0, now.AddMinutes(-5));

		// Items 1 to 5 are filtered out, so 7 is the first forced item left in the list and wins
		// over 8 despite 8's higher priority.
		PromotionItem next = Next();
		Assert.Equal(7, next.id);
		// a shown item counts its view at the shared index
		Assert.Equal(1, Gman.PlayerData.seenPromotionItems[7].times);
		// The view is recorded at the index before the shared count moves from 5 to 6.
		Assert.Equal(5, Gman.PlayerData.seenPromotionItems[7].lastIndex);
		Assert.Equal(6, Gman.PlayerData.seenPromotionItemsCount);

		// index 6: item 2 may show, and item 3 has waited two shows since its last
		PromotionData.PromotionItems = PromotionData.PromotionItems.Where(i => i.id != 7 && i.id != 8).ToArray();
		Assert.Equal(2, Next().id);
		PromotionData.PromotionItems = PromotionData.PromotionItems.Where(i => i.id != 2).ToArray();
		Assert.Equal(3, Next().id);

		// only the plain item is left: it is picked by its priority
		PromotionData.PromotionItems = PromotionData.PromotionItems.Where(i => i.id != 3).ToArray();
		Assert.Equal(6, Next().id);
	}

	[Fact]
	public void APromotionWithItsOwnBubbleShowsItAndItsButtonOpensTheLink()
	{
		StartGame();
		Gman.PlayerData.seenPromotionItemsCount = 1;
		PromotionData.PromotionItems = new[] { _catalogue.First(i => i.id == 28) };
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		// only while the game server runs its campaign
		string bubble = "Canvas/MainMenu/Bobblehead/BobbleheadSubscribeYoutubeBubble(Clone)";
		// Without the server's campaign this item is not offered.
		Assert.False(Shown(bubble));
		string server = Path.Combine(dataPath, "playfab-server.json");
		// The callback adds the campaign to the game-server data file before the restart, and the
		// wait lasts until the campaign is loaded.
		RestartGame(() => File.WriteAllText(server, File.ReadAllText(server).Replace("\"TitleData\": {}", "\"TitleData\": {\"campaigns\": \"SubscribeToYoutube-ALL\"}")));
		RunUntil(() => log.Contains("Added country ALL to campaign SubscribeToYoutube"));
		// The history is cleared so earlier views cannot hold the item back.
		Gman.PlayerData.seenPromotionItems.Clear();
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		Assert.Equal(Str("subscribe_to_youtube"), TextOf(bubble + "/Text"));
		// The item brings its own bubble, so the generic bubble stays hidden.
		Assert.False(Shown("Canvas/MainMenu/Bobblehead/Bubble"));

		Click(bubble + "/Subscribe", 1);
		Assert.Contains("OpenURL: https://www.youtube.com/user/PribevikGames", log);
		// Subscribing records the guide item, which is what keeps it from being offered again
		// below.
		Assert.Contains("subscribe_to_youtube", Gman.PlayerData.seenGuideItems);
		Click(bubble + "/Dismiss", AppearFrames);
		Assert.False(Shown("Canvas/MainMenu/Bobblehead"));

		// clicked once, it is not offered again
		Gman.PlayerData.seenPromotionItems.Clear();
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		Assert.False(Shown("Canvas/MainMenu/Bobblehead"));
	}

	[Fact]
	public void ABubbleWithoutADismissButtonShowsADismissablePromotion()
	{
		StartGame();
		Gman.PlayerData.seenPromotionItemsCount = 1;
		BobbleheadBubble bubble = Handler.mainMenuObj.GetComponentInChildren<BobbleheadBubble>(true);
		// Removing the bubble's dismiss button checks that a dismissable item still shows its
		// text.
		bubble.dismissButton = null;
		PromotionData.PromotionItems = new[] { Item(30, 10000, i =>
		{
			i.textKeys = new string[] { "like_on_facebook" };
			i.dismissable = true;
		}) };
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		Assert.Equal(Str("like_on_facebook"), TextOf("Canvas/MainMenu/Bobblehead/Bubble/Text"));
	}

	[Fact]
	public void TheBossFightShowsAllDayOnItsDateAndKingOfTheHillNamesItsMode()
	{
		StartGame();
		Gman.PlayerData.seenPromotionItemsCount = 2;
		// Fixing Gman.today pins the date that the boss-fight item checks.
		Gman.today = new DateTime(2016, 10, 28, 12, 0, 0);
		PromotionData.PromotionItems = new[] { _catalogue.First(i => i.id == 22) };
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		Assert.Equal(Str("boss_fight_available_now"), TextOf("Canvas/MainMenu/Bobblehead/Bubble/Text"));

		PromotionData.PromotionItems = new[] { _catalogue.First(i => i.id == 14) };
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		// This item's text names the game mode.
		Assert.Equal("King of the Hill is waiting for you!", TextOf("Canvas/MainMenu/Bobblehead/Bubble/Text"));
	}

	[Fact]
	public void TheFacebookLikePaysItsCoinsOnce()
	{
		StartGame();
		Gman.PlayerData.seenPromotionItemsCount = 4;
		// An install date one hour back puts the player on the far side of the install check.
		Gman.PlayerData.installDate = DateTime.Now.AddHours(-1);
		PromotionData.PromotionItems = new[] { _catalogue.First(i => i.id == 15) };
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		Assert.Equal(Str("like_on_facebook"), TextOf("Canvas/MainMenu/Bobblehead/Bubble/Text"));
		int coins = Gman.PlayerData.coins;

		Click("Canvas/MainMenu/Bobblehead/Bubble/Button1", AppearFrames);
		// The like reward is paid on the click, together with opening the page.
		Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, Gman.PlayerData.coins);
		Assert.Contains("OpenURL: http://www.facebook.com/DriveAheadGame", log);
		Assert.False(Shown("Canvas/MainMenu/Bobblehead"));

		Gman.PlayerData.seenPromotionItems.Clear();
		ReenterMainMenu();
		Player.RunFrames(AppearFrames);
		// Even with the view history cleared, the item is not offered again and the coins stay the
		// same.
		Assert.False(Shown("Canvas/MainMenu/Bobblehead"));
		Assert.Equal(coins + GlobalConstants.FBLikeRewardAmount, Gman.PlayerData.coins);
	}
}
