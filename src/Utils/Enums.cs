/*
 * Enumerations shared by the game's modes, items, menus, popups, levels and analytics. Members
 * take the numbers 0, 1, 2 and so on in declaration order, so the first member of a type is what
 * an unset field of that type holds.
 */
namespace Utils
{
	public enum GameMode
	{
		Classic,
		Koth,
		Football,
		Multiplayer,
		TeamDeathmatch
	}

	public enum ItemType
	{
		Car,
		Helmet,
		Level
	}

	/// <summary>
	/// How an item can be unlocked. None marks items that cannot be unlocked at all; IAP marks
	/// items that are only bought with money.
	/// </summary>
	public enum UnlockedBy
	{
		None,
		Default,
		SlotMachine,
		Achievement,
		IAP
	}

	/// <summary>
	/// Null comes first, so a Menus field that was never set holds Null rather than a real menu.
	/// </summary>
	public enum Menus
	{
		Null,
		Main,
		ModeSelection,
		ModeSelection2P,
		CarSelection,
		MissionSelection,
		MissionMenu,
		Casino,
		PrizeMachine,
		Inventory,
		IAPShop,
		Settings,
		Statistics,
		SuperstarStadium,
		Calendar
	}

	public enum Popups
	{
		Info,
		NotifyPopup,
		NoCoins,
		NoBoltsPopup,
		Iap,
		SaleIap,
		Gift,
		CoinReward,
		WinPopup,
		RateUs,
		UpdateAvailable,
		ItemUnlockedPopup,
		DailyChallengeReward,
		TextWithCoinShowerPopup,
		ImageWithDescriptionPopup,
		UnlockDailyMission,
		SkipMissionPopup,
		PrizeMachinePopUp,
		ReplaysNotAvailable,
		ZeroWinChance,
		DaSportsCrossPromo
	}

	public enum Scenes
	{
		Menu,
		Main,
		MainMenu
	}

	/// <summary>
	/// ThemedImageEntry and TimedThemeEntry are serializable and keep their theme as its number, so
	/// new themes belong at the end; moving or removing one would change which theme existing data
	/// names.
	/// </summary>
	public enum LevelTheme
	{
		Default,
		Halloween,
		Winter,
		Alien,
		Motordrome,
		Dinosaurs,
		Robots,
		China,
		ChinaNight,
		Football
	}

	public enum LevelMirroringType
	{
		None,
		Manual
	}

	public enum SuddenDeathType
	{
		Water,
		StaticWater,
		Spikes,
		Tyres,
		BurningTyres,
		Rockets,
		Asteroids,
		Cows,
		Mine,
		Volcano,
		Penguins,
		Lanterns,
		Football,
		RandomItems
	}

	/// <summary>
	/// None is 0, so a Winner field that was never set reads as no winner.
	/// </summary>
	public enum Winner
	{
		None,
		Player1,
		Player2
	}

	public enum AchievementConditionType
	{
		Free,
		Mission,
		MissionsCompleted,
		GamesPlayed1PScore,
		GamesPlayed2PScore,
		FlawlessVictories
	}

	public enum AdRewardType
	{
		None,
		Coins,
		DoubleMissionRewardCoins,
		SkipMission,
		SkipMissionWaitTime,
		UnlockDailyMission
	}

	public enum AnalyticsItemType
	{
		Purchase,
		Reward
	}

	public enum CurrencyType
	{
		Coins,
		Bolts
	}

	public enum Currency
	{
		Coins,
		Keys
	}

	public enum MissionGeneratorTags
	{
		None,
		NormalCars,
		GiantCars,
		CollectorCars,
		NormalLevels,
		GiantLevels,
		CollectorLevels
	}

	public enum MissionTheme
	{
	}
}
