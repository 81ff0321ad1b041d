/*
 * Serializable counters about the player's play: sessions, skips, purchases and money spent, ads
 * watched, a watch count, games per mode and selection style, casino play, and average session and
 * playing lengths. It has only a default constructor, and other code updates the fields.
 */
using System;

namespace Serializer
{
	[Serializable]
	public class PlayerProfile
	{
		public int sessionCount;
		public int missionWaitTimeSkipCount;
		public int missionSkipCount;
		public int iapPurchaseCount;
		public int saleIapPurchaseCount;
		public int everyplayWatchCount;
		public int adsWatched;
		public int classicGamesPlayed;
		public int missionGamesPlayed;
		public int kothGamesPlayed;
		public int twoPlayerGamesPlayed;
		public int gamesPlayedInRandomMode;
		public int gamesPlayedInSelectMode;
		public int casinoPlayed;
		public int moneySpentInCasino;
		public float iapMoneySpent;
		public float averageSessionLength;
		public float averagePlayingTimeLength;

		public PlayerProfile()
		{

		}
	}
}
