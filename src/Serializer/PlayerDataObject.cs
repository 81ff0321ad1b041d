/*
 * Holds the player's saved state: currencies, unlocked cars, levels and helmets, mission pools and
 * the current mission, statistics, daily reward and challenge data, settings and identifiers.
 * Other classes read and change it through GameManager.Instance.PlayerData, as
 * DailyChallenge.Complete and the Mission coin totals do. Fields marked OptionalField let saves
 * written without them still load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Utils;

namespace Serializer
{
	[Serializable]
	public class PlayerDataObject
	{
		public int coins;
		public int keys;
		public double nextMissionSummonTime;

		[OptionalField]
		public DateTime nextMissionSkipTime;

		public double nextFreeGiftSummonTime;
		public SerializableSet<int> openCarIds = new SerializableSet<int>();
		public SerializableSet<int> openLevelIds = new SerializableSet<int>();
		public SerializableSet<int> openHelmetIds = new SerializableSet<int>();
		public int missionsCompleted;
		public int currentHelmetP1;
		public int currentHelmetP2;
		public Statistics statistics;
		public Mission currentMission;
		public SaleIAP saleIAP;
		public bool fbLikeRewardReclaimed;
		public int missionSkipTime;
		public string playerIdString;
		public ArrayList missionPools;
		public DateTime lastVungleShowDate;
		public DateTime networkDateTimeReference;
		public long processorTimeReference;
		public int actualSpaceBikeLimit;
		public int bossMissionLimit;
		public bool alienBossDefeated;
		public int gameDifficulty;
		public SerializableDictionary<int, int> kothHighScores = new SerializableDictionary<int, int>();
		public PlayerProfile playerProfile;
		public DailyReward dailyReward;
		public Settings settings;
		[OptionalField]
		public string saveVersion;
		[OptionalField]
		public ArrayList pendingAchievementPopups = new ArrayList();
		[OptionalField]
		public DailyChallenge dailyChallenge;
		[OptionalField]
		public List<string> previousDailyChallenges = new List<string>();
		[OptionalField]
		public List<string> completedDailyChallenges = new List<string>();
		[OptionalField]
		public DateTime superstarStadiumLastVisitDate;
		[OptionalField]
		public int seenPromotionItemsCount;
		[OptionalField]
		public SerializableSet<string> seenGuideItems = new SerializableSet<string>();
		[OptionalField]
		public string countryCode;
		[OptionalField]
		public string playfabID;
		[OptionalField]
		public string deviceID;
		[OptionalField]
		public SerializableSet<int> completedDailyMissions = new SerializableSet<int>();
		[OptionalField]
		public bool rateUsPopupShown;
		[OptionalField]
		public SerializableDictionary<int, PromotionSeenData> seenPromotionItems = new SerializableDictionary<int, PromotionSeenData>();
		[OptionalField]
		public int bolts;
		[OptionalField]
		public SerializableSet<int> unlockedDailyMissions = new SerializableSet<int>();
		[OptionalField]
		public int prizeMachineRolls;
		[OptionalField]
		public DateTime installDate = DateTime.Now;
		/// <summary>
		/// Whole minutes from installDate to the local clock, truncated toward zero; for example,
		/// 90.7 minutes gives 90.
		/// </summary>
		public int minutesSinceInstall { get { return (int)(DateTime.Now - installDate).TotalMinutes; } }

		/// <summary>
		/// Runs only for objects created in code. BinaryFormatter deserialization skips
		/// constructors and initializers, so loaded objects take these fields from the save.
		/// </summary>
		public PlayerDataObject()
		{
			statistics = new Statistics();
			dailyReward = new DailyReward();
			saleIAP = new SaleIAP();
			settings = new Settings();
		}

		/// <summary>
		/// Looks the id up in the set for the given item type; any other type returns false.
		/// </summary>
		public bool HasItem(ItemType itemType, int id)
		{
			switch (itemType) {
			case ItemType.Car:
			{
				return openCarIds.Contains(id);
			}
			case ItemType.Helmet:
				{
					return openHelmetIds.Contains(id);
				}
			case ItemType.Level:
				{
					return openLevelIds.Contains(id);
				}
			}

			return false;
		}

		/// <summary>
		/// Scans every pool's finished ids, so an id counts as completed if any pool lists it.
		/// </summary>
		public bool HasCompletedMission(int id)
		{
			foreach (MissionPool item in missionPools)
			{
				if (item.finishedMissionIds.Contains(id))
				{
					return true;
				}
			}

			return false;
		}

		public bool HasCompletedDailyMission(int id)
		{
			return completedDailyMissions.Contains(id);
		}
	}
}
