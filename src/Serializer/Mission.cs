/*
 * Defines a mission: its setup (players, car, helmet and level pools, spawn settings,
 * collectables, music), its end conditions and its rewards, all serializable so a mission can be
 * saved, copied and passed as text. Templates are built with MissionWithAction and copied with
 * instantiatedMission or instantiatedHardcoreMission, which run the setup action on the copy.
 * Gameplay feeds progress through SetConditionTypeUpTo and IncreaseConditionTypeBy. A met fail
 * condition can reset the mission, and a met win condition calls Complete, which checks every
 * condition before marking it done. Coin totals read player progress from GameManager to choose
 * first-time or repeat rates.
 */
using System;
using System.Collections;
using Utils;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Serializer
{
	[Serializable]
	public class Mission
	{
		public bool active;
		public bool allowsHighScore;
		public int id;
		public int players;
		/// <summary>
		/// Marked optional so streams saved without this field still deserialize, as with the other
		/// OptionalField members.
		/// </summary>
		[OptionalField]
		public DateTime date;
		[OptionalField]
		public string helpText = string.Empty;
		public GameMode gameMode;
		[OptionalField]
		public bool isHardcoreVersion;
		public string missionName;

		[OptionalField]
		public Rarity rarity = Rarity.Common;

		public string missionDescription;
		public string[] missionDescriptionReplaceStrings;
		public ArrayList carPoolP1;
		public ArrayList carPoolP2;
		public ArrayList alternativeCarPoolP2;

		public bool useAlternativeCarPool;
		public float customSpawnInterval;

		public bool useCustomSpawnInterval;
		public bool summonP2CarsAndHelmetsInOrder;
		public int p2PoolIndex;
		public ArrayList helmetPoolP1;
		public ArrayList helmetPoolP2;
		public bool useInvisibleHelmetForP1;
		public bool useInvisibleHelmetForP2;

		public int specificCarToKill;
		public int specificHelmetToKill;
		[OptionalField]
		public bool completeMissionOnPlayerDead;

		public ArrayList levelPool;
		public EndCondition[] endConditions;
		public Reward[] rewards;
		public bool rewardCollected;
		public bool resetOnFail;
		public bool completed;
		public bool victoryScreenShown;
		public bool victoryPopUpShown;
		public bool useImmuneHelmetP1;
		public bool useImmuneHelmetP2;
		public int missionVersion;
		public string musicFile;
		public RoundSettings roundSettingsOverride;
		public MissionPoolType poolId;
		public string[] collectableLayouts;
		public string collectableObject;

		[OptionalField]
		public string customItemSpawnerLayoutName;

		[OptionalField]
		public bool collectablesSpawnInOrder;

		/// <summary>
		/// Setup delegate run on each copy made by the instantiate methods and
		/// MissionWithEncodedString; it is serialized with the mission.
		/// </summary>
		public Action<Mission> instantiationAction;
		[OptionalField]
		public bool epic;
		[OptionalField]
		public Mission hardcoreVersion;
		[OptionalField]
		public int dayOffset;
		[OptionalField]
		public MissionTheme missionTheme;
		[OptionalField]
		public bool isRandomMission;

		/// <summary>
		/// Not serialized, so it is false in every copied or loaded mission.
		/// </summary>
		[NonSerialized]
		public bool firstCompletion;

		public Mission()
		{
		}

		public static Mission MissionWithAction(Action<Mission> action)
		{
			Mission m = new Mission();

			action(m);

			return m;
		}

		/// <summary>
		/// Deep copy through a BinaryFormatter round trip; the setup action then runs on the copy,
		/// leaving the template untouched, and stays set on the copy.
		/// </summary>
		public Mission instantiatedMission()
		{
			Mission mission = null;

			BinaryFormatter binF = new BinaryFormatter();
			using (MemoryStream ms = new MemoryStream())
			{
				binF.Serialize(ms, this);
				ms.Position = 0;
				mission = (Mission)binF.Deserialize(ms);
			}


			if (mission == null)
			{
				return null;
			}


			if (mission.instantiationAction != null)
			{
				mission.instantiationAction(mission);
			}

			return mission;
		}

		/// <summary>
		/// Works as instantiatedMission, but copies hardcoreVersion and runs that mission's own
		/// action.
		/// </summary>
		public Mission instantiatedHardcoreMission()
		{
			Mission mission = null;

			BinaryFormatter binF = new BinaryFormatter();
			using (MemoryStream ms = new MemoryStream())
			{
				binF.Serialize(ms, this.hardcoreVersion);
				ms.Position = 0;
				mission = (Mission)binF.Deserialize(ms);
			}


			if (mission == null)
			{
				return null;
			}

			if (mission.instantiationAction != null)
			{
				mission.instantiationAction(mission);
			}

			return mission;
		}

		/// <summary>
		/// Serializes the whole mission with BinaryFormatter and returns the bytes as Base64;
		/// MissionWithEncodedString reverses this.
		/// </summary>
		public string EncodedMission()
		{
			BinaryFormatter binF = new BinaryFormatter();
			using (MemoryStream ms = new MemoryStream())
			{
				binF.Serialize(ms, this);
				ms.Position = 0;
				byte[] missionData = null;

				using (BinaryReader br = new BinaryReader(ms))
				{
					missionData = br.ReadBytes((int)ms.Length);
				}

				return Convert.ToBase64String(missionData);
			}
		}

		/// <summary>
		/// Decodes Base64 produced by EncodedMission, deserializes the mission and runs its setup
		/// action if one is set. Invalid Base64 makes Convert.FromBase64String throw
		/// FormatException.
		/// </summary>
		public static Mission MissionWithEncodedString(string encodedString, bool initialize)
		{
			byte[] arr = Convert.FromBase64String(encodedString);

			BinaryFormatter binF = new BinaryFormatter();
			Mission m = null;

			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(arr, 0, arr.Length);
				ms.Position = 0;
				m = (Mission)binF.Deserialize(ms);
			}
			if (m == null)
			{
				return null;
			}


			if (m.instantiationAction != null)
			{
				m.instantiationAction(m);
			}

			return m;

		}

		/// <summary>
		/// Clears condition progress and the two override flags; completed and the rewards are left
		/// as they are.
		/// </summary>
		public void Reset()
		{
			foreach (EndCondition item in endConditions)
			{
				item.amountComplete = 0;
			}
			useAlternativeCarPool = false;
			useCustomSpawnInterval = false;
		}

		/// <summary>
		/// Coins rewards add their value. CoinsByRarity adds a rarity table value, at the repeat
		/// rate if the mission was already finished and the first-time rate otherwise. Ids above
		/// 20100 are checked against completed daily missions and others against every pool's
		/// finished ids. Ids above 20100 also get a flat 25 once per call; for example, one Coins
		/// reward of 50 on id 20150 returns 75.
		/// </summary>
		public int CoinRewardAmount()
		{
			int ret = 0;

			foreach (Reward item in rewards)
			{
				if (item.type == Mission.RewardType.Coins)
				{
					ret = ret + item.value;
				}
				else if (item.type == RewardType.CoinsByRarity)
				{
					bool isGrind = false;

					if (id > 20100) //daily mission
					{
						isGrind = CheckCompletedDailyMissions();
					}
					else //normal mission
					{
						foreach (MissionPool item2 in GameManager.Instance.PlayerData.missionPools)
						{
							if (item2.finishedMissionIds.Contains(id))
							{
								isGrind = true;
								break;
							}
						}
					}

					ret += GetCoinRewardByRarity(rarity, isGrind ? CoinRewardType.grind : CoinRewardType.firstTime);
				}
			}

			if (id > 20100)
			{
				ret += 25;
			}

			return ret;
		}

		/// <summary>
		/// Mirrors CoinRewardAmount, but counts CoinsWithAdReward instead of Coins and uses the
		/// ad-bonus rates for CoinsByRarity; plain Coins rewards are not counted here.
		/// </summary>
		public int CoinRewardAmountWithAd()
		{
			int ret = 0;

			foreach (Reward item in rewards)
			{
				if (item.type == Mission.RewardType.CoinsWithAdReward)
				{
					ret = ret + item.value;  ;
				}
				else if (item.type == RewardType.CoinsByRarity)
				{
					bool isGrind = false;

					if (id > 20100) //daily mission
					{
						isGrind = CheckCompletedDailyMissions();
					}
					else //normal mission
					{
						foreach (MissionPool item2 in GameManager.Instance.PlayerData.missionPools)
						{
							if (item2.finishedMissionIds.Contains(id))
							{
								isGrind = true;
								break;
							}
						}
					}

					ret += GetCoinRewardByRarity(rarity, isGrind ? CoinRewardType.grindAd : CoinRewardType.firstTimeAd);
				}
			}

			if (id > 20100)
			{
				ret += 25;
			}

			return ret;
		}

		/// <summary>
		/// Gives a quarter of CoinRewardAmount rounded up to a multiple of 5. For 100 coins:
		/// 100/5=20, 20/4=5, ceil 5, times 5 = 25. For 130 coins: 26, then 6.5, ceil 7, giving 35.
		/// </summary>
		public int CoinRewardAmountForCompletedMission()
		{
			int coinReward = CoinRewardAmount();
			var rawMissionReward = (float)coinReward / (float)5;
			return (int)(Mathf.Ceil(rawMissionReward / 4) * 5);
		}

		public int KeyRewardAmount()
		{
			int ret = 0;
			
			foreach (Reward item in rewards)
			{
				if (item.type == Mission.RewardType.Keys)
				{
					ret = ret + item.value;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// True if any reward unlocks a car, helmet or level; coins, keys and boss achievements
		/// don't count.
		/// </summary>
		public bool HasGiftReward()
		{
			foreach (Reward item in rewards)
			{
				if (item.type == Mission.RewardType.Car
				    || item.type == Mission.RewardType.Helmet
				    || item.type == Mission.RewardType.Level)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A condition matches by exact type, or when type is AllWinConditions, AllLossConditions
		/// or AllConditions and the condition falls in that group; its progress becomes the larger
		/// of the current value and amount. While the mission is not completed, a met fail
		/// condition resets the mission only if resetOnFail is set. A met win condition calls
		/// Complete, which may still refuse if other conditions aren't met.
		/// </summary>
		public void SetConditionTypeUpTo(EndConditionType type, int amount)
		{
			foreach (EndCondition item in endConditions)
			{
				if (item.type == type
					|| (type == EndConditionType.AllWinConditions && item.victoryCondition)
					|| (type == EndConditionType.AllLossConditions && !item.victoryCondition)
					|| (type == EndConditionType.AllConditions))
				{
					item.amountComplete = Math.Max(item.amountComplete, amount);
					if (item.amountComplete >= item.amountRequired)
					{
						if (!completed && !item.victoryCondition)
						{
							Debug.Log("SetConditionTypeTo: fail condition met");
							if (resetOnFail)
							{
								Reset();
							}
						}
						else if (!completed && item.victoryCondition)
						{
							Complete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds amount instead of taking the maximum; otherwise works as SetConditionTypeUpTo, plus
		/// failure analytics. The failure events are sent on every call that leaves a fail
		/// condition at or above its requirement while the mission is not completed. Random
		/// missions report a name built from date as year-month-day without zero padding.
		/// </summary>
		public void IncreaseConditionTypeBy(EndConditionType type, int amount)
		{
			foreach (EndCondition item in endConditions)
			{
				if (item.type == type
					|| (type == EndConditionType.AllWinConditions && item.victoryCondition)
					|| (type == EndConditionType.AllLossConditions && !item.victoryCondition)
					|| (type == EndConditionType.AllConditions))
				{
					item.amountComplete = item.amountComplete + amount;
					if (item.amountComplete >= item.amountRequired)
					{
						if (!completed && !item.victoryCondition)
						{
							if (isRandomMission) {

								string missionName = "GeneratedMission_" + date.Year + "-" + date.Month + "-" + date.Day;

								AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Failed", missionName });
								AnalyticsController.FlurryEvent("MISSION_FAILED", new Dictionary<string, string> { { "Mission", missionName } });

							} else {

								AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Failed", missionName });
								AnalyticsController.FlurryEvent("MISSION_FAILED", new Dictionary<string, string> { { "Mission", missionName } });

							}



							if (resetOnFail)
							{
								Reset();
							}
						}
						else if (!completed && item.victoryCondition)
						{
							Complete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks the mission done only if every win condition has reached its requirement and no
		/// fail condition has; otherwise it logs and returns with completed still false. Completion
		/// analytics go out once, since later calls return at the first check.
		/// </summary>
		protected void Complete()
		{
			if (completed)
			{
				return;
			}
			
			foreach (EndCondition item in endConditions)
			{
				if (item.victoryCondition)
				{
					if (item.amountComplete < item.amountRequired)
					{
						Debug.Log("Completed: Not all victory condition met");
						return;
					}
				}
				else
				{
					if (item.amountComplete >= item.amountRequired)
					{
						Debug.Log("Completed: fail condition met");
						return;
					}
				}
			}



			completed = true;

			if (isRandomMission) {

				string missionName = "GeneratedMission_" + date.Year + "-" + date.Month + "-" + date.Day;

				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Completed", missionName });
				AnalyticsController.FlurryEvent("MISSION_COMPLETED",  new Dictionary<string, string> { { "Mission", missionName } });

			} else {

				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Completed", missionName });
				AnalyticsController.FlurryEvent("MISSION_COMPLETED",  new Dictionary<string, string> { { "Mission", missionName } });

			}



			Debug.Log("Mission completed: " + missionName);
		}

		/// <summary>
		/// True once any fail condition has reached its requirement, whether or not the mission is
		/// completed.
		/// </summary>
		public bool HasFailed()
		{
			foreach (EndCondition item in endConditions)
			{
				if (!item.victoryCondition && item.amountComplete >= item.amountRequired)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// The ad variants add the video bonus on top of the base rate; an unmatched type gives 0.
		/// </summary>
		private int GetCoinRewardByRarity(Rarity rarity, CoinRewardType coinRewardType)
		{
			int reward = 0;

			if (coinRewardType == CoinRewardType.firstTime)
			{
				reward = RewardValues.Get1TimeCoinRewardForRarity(rarity);
			}
			else if (coinRewardType == CoinRewardType.firstTimeAd)
			{
				reward = RewardValues.Get1TimeCoinRewardForRarity(rarity) + RewardValues.Get1TimeVideoBonusForRarity(rarity);
			}
			else if (coinRewardType == CoinRewardType.grind)
			{
				reward = RewardValues.GetGrindCoinRewardForRarity(rarity);
			}
			else if (coinRewardType == CoinRewardType.grindAd)
			{
				reward = RewardValues.GetGrindCoinRewardForRarity(rarity) + RewardValues.GetGrindVideoBonusForRarity(rarity);
			}

			return reward;
		}

		/// <summary>
		/// Uses the offset GameManager derives from date, not the dayOffset field, and accepts that
		/// offset stored either as-is or plus 20100.
		/// </summary>
		protected bool CheckCompletedDailyMissions()
		{
			int dayOffset = GameManager.Instance.MissionOffsetForDate(date);
			
			if (GameManager.Instance.PlayerData.completedDailyMissions.Contains(dayOffset)
				|| GameManager.Instance.PlayerData.completedDailyMissions.Contains(20100 + dayOffset))
			{
				return true;
			}

			return false;
		}

		[Serializable]
		public class EndCondition
		{
			public int amountComplete;
			public int amountRequired;
			public EndConditionType type;
			/// <summary>
			/// Defaults to true, so the parameterless constructor makes a win condition.
			/// </summary>
			public bool victoryCondition = true;

			public EndCondition()
			{
			}

			public EndCondition(bool victoryCondition, EndConditionType type, int requiredAmount)
			{
				this.victoryCondition = victoryCondition;
				this.type = type;
				this.amountRequired = requiredAmount;
			}
		}

		[Serializable]
		public class Reward
		{
			public RewardType type;
			public int value;

			public Reward()
			{
			}

			public Reward(RewardType type, int value)
			{
				this.type = type;
				this.value = value;
			}
		}

		/// <summary>
		/// The first three values select groups of conditions in the two progress methods rather
		/// than naming a kind of condition.
		/// </summary>
		public enum EndConditionType
		{
			AllWinConditions,
			AllLossConditions,
			AllConditions,
			WinRounds,
			LoseRounds,
			WinGames,
			LoseGames,
			CollectItems,
			KothScore,
			KillBoss,
			KillSpecificEnemy,
			SmashHelmets,
			HeadShots,
			WaterKills,
			SawbladeKills,
			FlawlessVictories,
			CompleteMissions,
			LoseItems,
			FootballGoals,
			FootballOpponentGoals
		}

		public enum RewardType
		{
			Coins,
			Car,
			Level,
			Helmet,
			Keys,
			BossAchievement,
			CoinsWithAdReward,
			CoinsByRarity
		}

		public enum CoinRewardType
		{
			firstTime,
			firstTimeAd,
			grind,
			grindAd,
		}
	}
}
