/*
 * Drives the menus through clicks and frame runs to check the prize machine's cost and prizes,
 * garage crafting, shop cards, unpaid or refused purchases, video and offer rewards, interstitial
 * loading, sale windows and achievement reports. Many tests start the game, read PlayerData on the
 * GameManager before and after a step, then restart to see what the save kept. Private members of
 * PrizeMachineMenu are reached through reflection: the nested weighting type for rarity shares,
 * and the _prize field for the item a roll gave. Static helpers at the end find shop cards by
 * position and garage slots by content, and build the slash paths that clicks take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityHost;
using Xunit;

/// <summary>
/// Jobs 16 to 20: the prize machine, the garage, the shop and its purchases, rewarded videos and
/// interstitials, achievements; through the start's builders and loop.
/// </summary>
public class EconomyTests : MenuTest
{
	/// <summary>
	/// Scroll content of the shop; its children are the IAP cards in display order, so Card(i) is
	/// the i-th child.
	/// </summary>
	const string Shop = "Canvas/IAPShopMenu/Scroll/Content";
	/// <summary>
	/// Scroll content of the garage, searched by FirstSlot for InventoryPageSlot components.
	/// </summary>
	const string Garage = "Canvas/InventoryMenu/Scroll/Content";

	[Fact]
	public void ARollCostsCoinsGivesAPrizeAndIsSavedAndWithoutCoinsThePopupLeadsToTheShop()
	{
		StartGame();
		// a player who owns a prize item, so a roll among owned items has one to give
		Gman.PlayerData.openHelmetIds.Add(2);
		int coins = Gman.PlayerData.coins;
		int items = OwnedCount();
		int bolts = Gman.PlayerData.bolts;
		Click("PrizeMachine");
		Assert.Same(Handler.PrizeMachineObj, Handler.GetCurrentMenu());
		// The total counts the catalogue's cars over Common, Rare and Legendary, and the label
		// reads owned/total.
		int cars = Gman.resourceManager.GetCarCount(Rarity.Common, Rarity.Rare, Rarity.Legendary);
		Assert.Equal(Gman.PlayerData.openCarIds.Count + "/" + cars, TextOf("PrizeMachine(Clone)/Canvas/CarsTotal"));

		// A roll costs 500 coins, so the balance drops by exactly that.
		ContentInfo prize = Roll();
		Assert.Equal(Utils.UnlockedBy.SlotMachine, prize.unlockedBy);
		Assert.Equal(coins - 500, Gman.PlayerData.coins);
		Assert.Equal(prize.LocalizedName, TextOf("PrizePopup(Clone)/ItemName"));
		// a new item joins the collection, an owned one pays bolts
		Assert.True(OwnedCount() == items + 1 || Gman.PlayerData.bolts > bolts);
		// While the prize popup is up, the machine's back button is disabled; clicking the
		// invisible button closes the popup and enables back again.
		Assert.False(Handler.PrizeMachineObj.GetComponent<PrizeMachineMenu>().backButtonUI.interactable);
		Click("InvisibleButton", 30);
		Assert.False(Shown("PrizePopup(Clone)"));
		Assert.True(Handler.PrizeMachineObj.GetComponent<PrizeMachineMenu>().backButtonUI.interactable);

		// A restart reloads the save, so the cost, the roll counter and the new item must all have
		// been written.
		RestartGame();
		Assert.Equal(coins - 500, Gman.PlayerData.coins);
		Assert.Equal(1, Gman.PlayerData.prizeMachineRolls);
		Assert.True(Gman.PlayerHasContentItem(prize.itemType, prize.id));

		// One coin short of a roll: the roll button opens the no-coins popup instead, and neither
		// the counter nor the balance moves.
		Gman.PlayerData.coins = 499;
		Click("PrizeMachine");
		Click("RollButton", 2);
		Assert.Equal(Str("not_enough_coins"), TextOf("Canvas/NoCoinsPopup(Clone)/Description"));
		Assert.Equal(1, Gman.PlayerData.prizeMachineRolls);
		Click("Canvas/NoCoinsPopup(Clone)/Button2");
		Assert.Same(Handler.iapShopMenuObj, Handler.GetCurrentMenu());
		Assert.Equal(499, Gman.PlayerData.coins);
	}

	[Fact]
	public void APlayerWhoOwnsNoPrizeItemGetsANewOneOnEveryRoll()
	{
		StartGame();
		Gman.PlayerData.coins = 5000;
		Click("PrizeMachine");
		// Ten rolls at 500 each use up exactly the 5000 coins set above, leaving 0.
		for (int roll = 0; roll < 10; roll++)
		{
			// a save that holds none of the machine's items, so no roll can be a duplicate
			Gman.PlayerData.openCarIds.Clear();
			Gman.PlayerData.openHelmetIds.Clear();
			Gman.PlayerData.openLevelIds.Clear();
			ContentInfo prize = Roll();
			Assert.Equal(prize.LocalizedName, TextOf("PrizePopup(Clone)/ItemName"));
			// With all three lists emptied before the roll, a count of 1 means the prize itself is
			// the only owned item.
			Assert.Equal(1, OwnedCount());
			Assert.True(Owned(prize));
			Click("InvisibleButton", 30);
		}
		Assert.Equal(5000 - 10 * 500, Gman.PlayerData.coins);
	}

	[Fact]
	public void PrizeShareIsItemCountTimesTheRarityWeightAndAnEmptyRarityGivesACommon()
	{
		// The nested weighting type is non-public, so it is found and built through reflection;
		// CreateInstance with true allows a non-public constructor.
		Type weighting = typeof(PrizeMachineMenu).GetNestedType("weighting", BindingFlags.NonPublic);
		object weights = Activator.CreateInstance(weighting, true);
		MethodInfo add = weighting.GetMethod("addToRarityGroup");
		MethodInfo share = weighting.GetMethod("getWeightedChange");
		MethodInfo pick = weighting.GetMethod("getWeightedRandomItem");
		ContentInfo common = Item(Rarity.Common);
		ContentInfo rare = Item(Rarity.Rare);
		for (int i = 0; i < 6; i++)
		{
			add.Invoke(weights, new object[] { common });
		}
		for (int i = 0; i < 3; i++)
		{
			add.Invoke(weights, new object[] { rare });
		}
		// an empty group gives a common item
		Assert.Equal(0f, share.Invoke(weights, new object[] { Rarity.Legendary }));
		// Asking for the empty legendary group falls back to a common item; the rare group holds
		// only the one rare object, so that same object comes back.
		Assert.Same(common, pick.Invoke(weights, new object[] { Rarity.Legendary }));
		Assert.Same(rare, pick.Invoke(weights, new object[] { Rarity.Rare }));

		// With one legendary added, the group counts are 6, 3 and 1. The asserted shares fit
		// per-item weights in the ratio 3:2:1: 6×3 = 18, 3×2 = 6 and 1×1 = 1, total 25, so 18/25,
		// 6/25 and 1/25 give 72, 24 and 4 per cent.
		add.Invoke(weights, new object[] { Item(Rarity.Legendary) });
		Assert.Equal(72f, (float)share.Invoke(weights, new object[] { Rarity.Common }), 3);
		Assert.Equal(24f, (float)share.Invoke(weights, new object[] { Rarity.Rare }), 3);
		Assert.Equal(4f, (float)share.Invoke(weights, new object[] { Rarity.Legendary }), 3);
	}

	[Fact]
	public void TheSixthRollIsARareCarAndADuplicatePaysBoltsByItsRarity()
	{
		StartGame();
		Gman.PlayerData.coins = 5000;
		// Five rolls are already counted, so the next is the sixth, which must be a rare car that
		// the player then owns.
		Gman.PlayerData.prizeMachineRolls = 5;
		Click("PrizeMachine");
		ContentInfo prize = Roll();
		Assert.Equal(Utils.ItemType.Car, prize.itemType);
		Assert.Equal(Rarity.Rare, prize.rarity);
		Assert.True(Gman.PlayerHasCar(prize.id));
		Click("InvisibleButton", 30);

		// with every prize owned, each roll is a duplicate
		foreach (ContentInfo item in SlotMachineItems())
		{
			// Every machine item is now owned, so each following roll is a duplicate and the owned
			// count stays put.
			Gman.AddContentItemToPlayer(item.itemType, item.id);
		}
		int items = OwnedCount();
		for (int roll = 0; roll < 3; roll++)
		{
			int bolts = Gman.PlayerData.bolts;
			prize = Roll();
			Player.RunFrames(30);
			// The bolts paid are the difference across the roll and its 30 frames, matched against
			// the duplicate reward for the prize's rarity and the +N bolts text.
			int paid = Gman.PlayerData.bolts - bolts;
			Assert.Equal(RewardValues.GetDuplicateBoltReward(prize.rarity), paid);
			Assert.Equal("+" + paid + " " + Str("bolts"), TextOf("PrizePopup(Clone)/Result"));
			Assert.True(Shown("Canvas/PrizeMachineMenu/BoltsPanel/BoltsIndicator"));
			Click("InvisibleButton", 30);
		}
		Assert.Equal(items, OwnedCount());
		// Four rolls were made in all, the sixth plus three duplicates: 5000 − 4×500 = 3000 coins,
		// and the counter goes from 5 to 9.
		Assert.Equal(5000 - 4 * 500, Gman.PlayerData.coins);
		Assert.Equal(9, Gman.PlayerData.prizeMachineRolls);
	}

	[Fact]
	public void TheGarageShowsItemsByOwnershipCraftsWithBoltsAndOffersTheGoldenHelmet()
	{
		StartGame();
		Click("Garage");
		// The first unowned common car's button shows its craft price of 250; an owned item's
		// button shows its name instead.
		InventoryPageSlot slot = FirstSlot(info => info.itemType == Utils.ItemType.Car && info.rarity == Rarity.Common && !Owned(info));
		InventoryPageSlot owned = FirstSlot(info => Owned(info));
		Assert.Equal("250", TextOf(PathOf(slot.transform) + "/Button/Text"));
		Assert.Equal(owned.Info.LocalizedName, TextOf(PathOf(owned.transform) + "/Button/Text"));
		Assert.Equal("frame_common", slot.GetComponentInChildren<RarityFrameBehaviour>().GetComponent<Image>().sprite.name);

		Click(PathOf(slot.transform) + "/Button", 30);
		const string dialog = "Canvas/InventoryMenu/InfoDialog/Dialog";
		Assert.Equal(slot.Info.LocalizedName, TextOf(dialog + "/Name"));
		Assert.Equal(Str("common"), TextOf(dialog + "/Rarity"));
		Assert.Equal("250", TextOf(dialog + "/Craft/Price"));
		// The save holds no bolts at this point (260 added minus 250 spent leaves the asserted
		// 10), so Craft opens the no-bolts popup and the car stays unowned.
		Click(dialog + "/Craft", 2);
		Assert.Equal(Str("not_enough_bolts"), TextOf("Canvas/NoBoltsPopup(Clone)/Title"));
		Assert.False(Owned(slot.Info));
		Click("Canvas/NoBoltsPopup(Clone)/Button1");

		// 260 bolts cover the 250 price, and 10 remain; once crafted, the slot's button text turns
		// from the price to the item's name.
		Gman.AddBolts(260);
		Click(dialog + "/Craft", 60);
		Assert.True(Owned(slot.Info));
		Assert.Equal(10, Gman.PlayerData.bolts);
		Assert.Equal(slot.Info.LocalizedName, TextOf(PathOf(slot.transform) + "/Button/Text"));
		Assert.True(Shown(dialog + "/Confirm"));
		// Confirm closes the whole info dialog.
		Click(dialog + "/Confirm", 60);
		Assert.False(Shown(dialog));

		// the golden helmet is bought, never crafted: its slot offers the purchase, which the
		// billing stand-in leaves unpaid
		InventoryPageSlot golden = FirstSlot(info => info.itemType == Utils.ItemType.Helmet && info.id == 999);
		// Helmet 999 shows a dollar price rather than bolts; its button opens the IAP popup, whose
		// Button2 starts the purchase.
		Assert.Equal("$1.99", TextOf(PathOf(golden.transform) + "/Button/Text"));
		Click(PathOf(golden.transform) + "/Button", 2);
		Assert.Equal(Str("golden"), TextOf("Canvas/IapPopup(Clone)/Title"));
		Click("Canvas/IapPopup(Clone)/Button2", 5);
		Assert.Contains("Store: purchase of com.pribevik.driveahead.goldenhelmet declined (not paid)", log);
		Assert.False(Gman.PlayerHasHelmet(999));
		Assert.Equal(10, Gman.PlayerData.bolts);
	}

	[Fact]
	public void TheShopListsItsCardsAndItsPurchasesEndUnpaid()
	{
		StartGame();
		OpenShop();
		Assert.Same(Handler.iapShopMenuObj, Handler.GetCurrentMenu());
		// Nine cards in order. The third card's coin text is empty, and its plain text names the
		// golden item; the fourth is the 2000-coin pack at $0.99.
		string[] cards = { "50", "100", "", "2000", "6500", "12000", "25000", "40000", "75000" };
		Transform content = Player.FindPath(Shop).transform;
		Assert.Equal(cards.Length, content.childCount);
		for (int i = 0; i < cards.Length; i++)
		{
			Assert.Equal(cards[i], content.GetChild(i).GetComponent<IAPCard>().textWithCoinIcon.text);
		}
		Assert.Equal("$0.99", Card(3).buttonText.text);
		Assert.Equal(Str("golden"), Card(2).textWithoutCoinIcon.text);

		int coins = Gman.PlayerData.coins;
		// The pack's purchase ends with a declined payment, so the balance stays put.
		Card(3).buyButton.onClick.Invoke();
		Player.RunFrames(5);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.pribevik.driveahead.warmuppack', PurchaseFailureReason: PaymentDeclined", log);
		// Frames run between shop actions, as in OpenShop, so the shop's click guard does not
		// swallow the next press.
		Player.RunFrames(60);
		Card(2).buyButton.onClick.Invoke();
		Player.RunFrames(2);
		Click("Canvas/IapPopup(Clone)/Button2", 5);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.pribevik.driveahead.goldenhelmet', PurchaseFailureReason: PaymentDeclined", log);
		Assert.Equal(coins, Gman.PlayerData.coins);
		Assert.False(Gman.PlayerHasHelmet(999));
		// After both failures, no payment is left in progress.
		Assert.False(Gman.IAPManager.ProcessingPayment());

		Player.RunFrames(60);
		Click("Canvas/IAPShopMenu/OfferWall", 2);
		Assert.Contains("Supersonic: showOfferwall: the offerwall is shown and closed, no offer completed", log);
		Assert.Equal(coins, Gman.PlayerData.coins);

		// an offer completed on the wall pays its credits in coins
		Player.RunFrames(60);
		// Only this next showing completes an offer, worth 250 here, which is why the earlier
		// showing paid nothing.
		TestOfferwall.CompleteNextOffer(250);
		Click("Canvas/IAPShopMenu/OfferWall", 2);
		Assert.Equal(coins + 250, Gman.PlayerData.coins);
		Assert.Contains(log, line => line.StartsWith("AppsFlyer: trackRichEvent(\"af_offer_completed\""));
	}

	[Fact]
	public void APaidPurchaseWhoseReceiptIsRefusedGrantsNothing()
	{
		StartGame();
		OpenShop();
		int coins = Gman.PlayerData.coins;
		// The next purchase is paid, so the refusal comes from receipt validation rather than the
		// store: no coins are granted and no payment stays in progress.
		TestStore.PayNextPurchase();
		Card(3).buyButton.onClick.Invoke();
		Player.RunFrames(5);
		Assert.Contains("Store: purchase of com.pribevik.driveahead.warmuppack paid (test purchase)", log);
		Assert.Contains("#IAP receipt validation failed for item: sku_warm_up_pack", log);
		Assert.Equal(coins, Gman.PlayerData.coins);
		Assert.False(Gman.IAPManager.ProcessingPayment());

		Player.RunFrames(60);
		TestStore.PayNextPurchase();
		// BuyItem returns true for a purchase it starts; the receipt check then refuses this one
		// too, so no helmet is added.
		Assert.True(Gman.IAPManager.BuyItem(IAPManager.SKU_GOLDEN_HELMET));
		Player.RunFrames(5);
		Assert.Contains("#IAP receipt validation failed for item: sku_golden_helmet", log);
		Assert.False(Gman.PlayerHasHelmet(999));

		// The restart shows that the refused purchases left nothing in the save either.
		RestartGame();
		Assert.Equal(coins, Gman.PlayerData.coins);
		Assert.False(Gman.PlayerHasHelmet(999));
	}

	[Fact]
	public void TheFacebookLikePaysOnceAndHidesItsCard()
	{
		StartGame();
		OpenShop();
		int coins = Gman.PlayerData.coins;
		GameObject like = Card(1).gameObject;
		// The like card pays 100 coins once, sets fbLikeRewardReclaimed and hides its own object.
		Card(1).buyButton.onClick.Invoke();
		Player.RunFrames(2);
		Assert.Equal(coins + 100, Gman.PlayerData.coins);
		Assert.True(Gman.PlayerData.fbLikeRewardReclaimed);
		Assert.False(like.activeSelf);
		Player.RunFrames(60);
		// Calling the shop's handler directly again opens the page but pays nothing more.
		Handler.iapShopMenuObj.GetComponent<IAPShopMenu>().OnButtonClick(7);
		Assert.Equal(coins + 100, Gman.PlayerData.coins);
		Assert.Contains("OpenURL: http://www.facebook.com/ExamplePage", log);

		// the card is no longer made
		Back();
		// Reopened, the shop skips the like card, so later cards move up one: index 1 now holds
		// the card with empty coin text.
		OpenShop();
		Assert.Equal("50", Card(0).textWithCoinIcon.text);
		Assert.Equal("", Card(1).textWithCoinIcon.text);
	}

	[Fact]
	public void SaleMultipliersHoldOnlyWithinTheirDatedWindows()
	{
		// A 2001-coin pack checks rounding: 1.5 × 2001 = 3001.5 comes out as 3001 during the
		// holiday sale.
		VirtualCurrencyPack pack = DriveAheadStoreAssets.SUPER_SPECIAL_PACK;
		VirtualCurrencyPack odd = new VirtualCurrencyPack("odd", "", "sku_odd", 2001, "coin_currency_id");

		// The holiday sale is off one second before its start and on at its start, raising the
		// pack from 25000 to 37500, which is 1.5 times.
		DateTime christmasStart = Pst(2016, 11, 29, 12, 0);
		Assert.False(DriveAheadStoreAssets.IsChristmasHolidaySaleActive(christmasStart.AddSeconds(-1)));
		Assert.True(DriveAheadStoreAssets.IsChristmasHolidaySaleActive(christmasStart));
		Assert.Equal(37500, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, christmasStart));
		Assert.Equal(3001, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(odd, christmasStart));
		// The end time itself still counts; one second later the pack is back to 25000.
		DateTime christmasEnd = Pst(2017, 1, 2, 15, 0);
		Assert.Equal(37500, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, christmasEnd));
		Assert.Equal(25000, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, christmasEnd.AddSeconds(1)));

		// The grand prix sale doubles the pack from 25000 to 50000 through the last minute of its
		// window, ends 30 seconds after that, and the holiday sale is off at its start.
		DateTime grandPrixStart = Pst(2017, 4, 4, 0, 0);
		Assert.Equal(25000, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, grandPrixStart.AddSeconds(-1)));
		Assert.True(DriveAheadStoreAssets.IsGrandPrixSaleActive(grandPrixStart));
		Assert.Equal(50000, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, grandPrixStart));
		Assert.Equal(50000, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, Pst(2017, 4, 23, 23, 59)));
		Assert.Equal(25000, DriveAheadStoreAssets.GetCoinAmoutForPackAtPointInTime(pack, Pst(2017, 4, 23, 23, 59).AddSeconds(30)));
		Assert.False(DriveAheadStoreAssets.IsChristmasHolidaySaleActive(grandPrixStart));
	}

	[Fact]
	public void AVideoWatchedInTheShopPaysItsCoinsTimesTheMultiplier()
	{
		StartGame();
		OpenShop();
		int coins = Gman.PlayerData.coins;
		Assert.Equal("50", Card(0).textWithCoinIcon.text);
		Assert.True(Card(0).buyButton.interactable);
		Card(0).buyButton.onClick.Invoke();
		// A watched video pays the card's 50 coins within three frames.
		Player.RunFrames(3);
		Assert.Equal(coins + 50, Gman.PlayerData.coins);
		Assert.Contains("###SUPERSONIC: Rewarded Video closed!", log);

		// the golden helmet doubles it, on the card too
		Gman.PlayerData.openHelmetIds.Add(999);
		Back();
		OpenShop();
		// Owning helmet 999 makes the card read 100 and the next video pay 100, so the total is
		// coins + 150, which the restart finds saved.
		Assert.Equal("100", Card(0).textWithCoinIcon.text);
		Player.RunFrames(60);
		Card(0).buyButton.onClick.Invoke();
		Player.RunFrames(3);
		Assert.Equal(coins + 150, Gman.PlayerData.coins);

		RestartGame();
		Assert.Equal(coins + 150, Gman.PlayerData.coins);
	}

	[Fact]
	public void OnlyACoinVideoPaysCoins()
	{
		StartGame();
		SuperSonicHelper ads = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>();
		int coins = Gman.PlayerData.coins;
		// None of these reward types pays coins, even with an amount of 70.
		Utils.AdRewardType[] unpaid = { Utils.AdRewardType.None, Utils.AdRewardType.SkipMissionWaitTime, Utils.AdRewardType.DoubleMissionRewardCoins };
		foreach (Utils.AdRewardType type in unpaid)
		{
			ads.ShowRewardedVideo(type, "Test", 70);
			Player.RunFrames(2);
		}
		Assert.Equal(coins, Gman.PlayerData.coins);

		// A coin video pays 70, the third argument rather than the fourth, and logs a currency
		// event for it.
		ads.ShowRewardedVideo(Utils.AdRewardType.Coins, "Test", 70, 140);
		Player.RunFrames(2);
		Assert.Equal(coins + 70, Gman.PlayerData.coins);
		Assert.Contains("GACurrencyEvent: Source, 70, Coins, AdReward, Reward", log);
	}

	[Fact]
	public void AnInterstitialShowsOncePerLoadAndTheNextLoadsWhenItCloses()
	{
		StartGame();
		SuperSonicHelper ads = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>();
		// Nothing is shown before a load. After a load, one show succeeds and a second fails until
		// the closed event, three frames later, has loaded the next.
		Assert.False(ads.ShowInterstitial("football"));
		ads.LoadInterstitial();
		Player.RunFrames(2);
		Assert.True(ads.ShowInterstitial("football"));
		Assert.False(ads.ShowInterstitial("football"));
		Assert.Contains("GameAnalytics: NewDesignEvent(\"Interstitial show:football\", 0)", log);
		Player.RunFrames(3);
		Assert.Contains("InterstitialAdClosedEvent", log);
		Assert.True(ads.ShowInterstitial("football"));
	}

	[Fact]
	public void AKingOfTheHillRoundReportsTheTimeSurvivedOnALaterStartToo()
	{
		StartGame();
		RestartGame();
		Click("1P");
		Click("KingOfTheHill");
		Click("Canvas/CarSelection/Play", 30);
		// After the start button, 150 frames pass before the opponent's body touches the player's
		// helmet, which ends the round.
		Player.Execute("click StartButton");
		Player.RunFrames(150);
		KothScene scene = UnityEngine.Object.FindObjectOfType<KothScene>();
		CarBehavior player = scene.cars[0];
		Player.Execute("touch " + player.name + "/Helmet " + scene.cars[1].name + "/Body");
		Player.RunFrames(2);
		// the three survival achievements, at 60, 300 and 600 seconds
		Assert.Contains("Report achievement SurviveTime progress: 2 / 60", log);
		// Two seconds out of 60 is 3.333… per cent, the progress value reported for the first
		// achievement.
		Assert.Contains("Social: ReportProgress CgkI7K7E-4cLEAIQDg 3.33333333333333", log);
		Assert.Contains("Report achievement SurviveTime progress: 2 / 600", log);
	}

	[Fact]
	public void AStadiumUnlockCompletesTheAchievementOfItsNumber()
	{
		StartGame();
		AchievementManager achievements = GameManager.Instance.AchievementManager;
		// Clearing the log means the report counts below include only these calls.
		log.Clear();

		achievements.CompleteAchievementType(AchievementManager.AchievementType.UnlockStadium, (int)Serializer.MissionPoolType.MotordromeStadium);
		Assert.Contains("Social: ReportProgress CgkI7K7E-4cLEAIQFg 100", log);
		Assert.Single(log.FindAll(line => line.StartsWith("Social: ReportProgress")));
		// A second stadium unlock adds no further report, so the count stays at one.
		achievements.CompleteAchievementType(AchievementManager.AchievementType.UnlockStadium, (int)Serializer.MissionPoolType.RobotsStadium);
		Assert.Single(log.FindAll(line => line.StartsWith("Social: ReportProgress")));
	}

	// The shop ignores a click within a second of the one before.
	static void OpenShop()
	{
		Click("Shop");
		Player.RunFrames(60);
	}

	// Rolls the machine and waits for the prize's popup.
	static ContentInfo Roll()
	{
		Player.Execute("click RollButton");
		// Polls frame by frame for up to 900 frames until the popup's name label shows. If it
		// never shows, the loop just ends and whatever _prize holds is returned.
		for (int i = 0; i < 900 && !Shown("PrizePopup(Clone)/ItemName"); i++)
		{
			Player.RunFrames(1);
		}
		FieldInfo prize = typeof(PrizeMachineMenu).GetField("_prize", BindingFlags.Instance | BindingFlags.NonPublic);
		return (ContentInfo)prize.GetValue(Handler.PrizeMachineObj.GetComponent<PrizeMachineMenu>());
	}

	static int OwnedCount()
	{
		// Owned items over all three lists; a new prize raises this by one, while a duplicate
		// leaves it unchanged.
		return Gman.PlayerData.openCarIds.Count + Gman.PlayerData.openHelmetIds.Count + Gman.PlayerData.openLevelIds.Count;
	}

	static bool Owned(ContentInfo info)
	{
		return Gman.PlayerHasContentItem(info.itemType, info.id);
	}

	static List<ContentInfo> SlotMachineItems()
	{
		// Gathers every car, helmet and level that the catalogue marks as unlocked by the machine.
		List<ContentInfo> items = new List<ContentInfo>();
		ResourceManager catalogue = Gman.resourceManager;
		foreach (ContentInfo[] section in new[] { catalogue.carContentArray, catalogue.helmetContentArray, catalogue.levelContentArray })
		{
			items.AddRange(Array.FindAll(section, info => info.unlockedBy == Utils.UnlockedBy.SlotMachine));
		}
		return items;
	}

	static ContentInfo Item(Rarity rarity)
	{
		// A bare ContentInfo with only its rarity set, enough for the weighting groups;
		// Assert.Same compares these objects by reference.
		ContentInfo info = new ContentInfo();
		info.rarity = rarity;
		return info;
	}

	static InventoryPageSlot FirstSlot(Predicate<ContentInfo> match)
	{
		// Returns the first slot in hierarchy order whose Info is set and matches; slots without
		// Info are skipped, and no match throws.
		foreach (InventoryPageSlot slot in Player.FindPath(Garage).GetComponentsInChildren<InventoryPageSlot>())
		{
			if (slot.Info != null && match(slot.Info))
			{
				return slot;
			}
		}
		throw new InvalidOperationException("no such slot");
	}

	static IAPCard Card(int index)
	{
		return Player.FindPath(Shop).transform.GetChild(index).GetComponent<IAPCard>();
	}

	static string PathOf(Transform t)
	{
		// Builds the slash-separated path from the root, the form that Click, TextOf and
		// Player.FindPath take; a root object is just its name.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// A time of the Pacific standard clock, as the game's network time reads it on this machine.
	static DateTime Pst(int year, int month, int day, int hour, int minute)
	{
		// Adding 8 hours turns Pacific standard time into UTC, and the machine's offset then turns
		// that into local time; for example, 12:00 Pacific is 20:00 UTC, read as 21:00 on a
		// machine one hour ahead.
		DateTime utc = new DateTime(year, month, day, hour, minute, 0).AddHours(8);
		return utc + TimeZone.CurrentTimeZone.GetUtcOffset(utc);
	}
}
