/*
 * Defines a serializable daily challenge and tracks its progress. ChallengeWithAction builds a
 * template, and instantiatedChallenge returns a deep copy set up by the template's action.
 * SetConditionTypeUpTo and IncreaseConditionTypeBy update the end conditions only when the current
 * match fits the required arena, cars, AI flags and mission state. A met fail condition resets
 * progress, and a met win condition completes the challenge, recording it in player data and
 * saving.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Utils;
namespace Serializer
{
	[Serializable]
	public class DailyChallenge
	{
		public DateTime deadline;
		public string descriptionKey;
		public string[] descriptionReplaceStrings;
		public int requirement;
		public int status;
		public int itemId1;
		public int itemId2;
		public bool p1AIOn;
		/// <summary>
		/// RequirementsMatched compares AI flags exactly, so with this default a new challenge
		/// counts only when player two is AI unless set otherwise.
		/// </summary>
		public bool p2AIOn = true;
		public int requiredArenaID;
		public int requiredP1CarID;
		public int requiredP2CarID;
		public bool allowMission;
		public Mission.Reward[] rewards;
		public Mission.EndCondition[] endConditions;
		public Action<DailyChallenge> instantiationAction;
		public Func<bool> allowed;

		/// <summary>
		/// Marked optional so streams written without these fields still deserialize, leaving them
		/// at 0 and false.
		/// </summary>
		[OptionalField]
		public int completedChallengesRequired;
		[OptionalField]
		public bool shootingCarRequired;

		public DailyChallenge()
		{

		}

		public static DailyChallenge ChallengeWithAction(Action<DailyChallenge> action)
		{
			DailyChallenge ch = new DailyChallenge();

			action(ch);

			return ch;
		}

		/// <summary>
		/// Deep-copies through a BinaryFormatter round trip, so every field, delegates included,
		/// must be serializable. The setup action then runs on the copy only, so the template's own
		/// fields stay as declared.
		/// </summary>
		public DailyChallenge instantiatedChallenge()
		{
			DailyChallenge challenge = null;

			BinaryFormatter binF = new BinaryFormatter();
			using (MemoryStream ms = new MemoryStream())
			{
				binF.Serialize(ms, this);
				ms.Position = 0;
				challenge = (DailyChallenge)binF.Deserialize(ms);
			}

			if (challenge == null)
			{
				return null;
			}

			if (challenge.instantiationAction != null)
			{
				challenge.instantiationAction(challenge);
			}

			//prevent ending self-triggering loop
			challenge.instantiationAction = null;

			return challenge;
		}

		/// <summary>
		/// For example, description key "k" with P1 car 3, P2 car 0 and arena 5 gives "k%3%0%5".
		/// Complete stores this string in completedDailyChallenges.
		/// </summary>
		public string IdKey()
		{
			return descriptionKey + "%" + requiredP1CarID + "%" + requiredP2CarID + "%" + requiredArenaID;
		}

		/// <summary>
		/// Sums only rewards of type Coins; other reward types add nothing.
		/// </summary>
		public int CoinRewardAmount()
		{
			int ret = 0;

			foreach (Mission.Reward item in rewards)
			{
				if (item.type == Mission.RewardType.Coins)
				{
					ret = ret + item.value;
				}
			}

			return ret;
		}

		/// <summary>
		/// A condition matches on its exact type, or when type is an aggregate selector covering
		/// it; its progress becomes the larger of the current value and amount, so it never drops.
		/// On reaching its requirement while status is below requirement, a fail condition resets
		/// everything and a win condition completes. Win conditions then copy their amount into
		/// status, which blocks a repeat completion: with requirement 3 and a win condition needing
		/// 3, moving progress from 2 to 3 completes once and sets status to 3.
		/// </summary>
		public void SetConditionTypeUpTo(Mission.EndConditionType type, int amount)
		{
			GameManager gManager = GameManager.Instance;

			if (!RequirementsMatched())
			{
				return;
			}

			foreach (Mission.EndCondition item in endConditions)
			{
				if (item.type == type
					|| (type == Mission.EndConditionType.AllWinConditions && item.victoryCondition)
					|| (type == Mission.EndConditionType.AllLossConditions && !item.victoryCondition)
					|| (type == Mission.EndConditionType.AllConditions))
				{
					item.amountComplete = Math.Max(item.amountComplete, amount);
					if (item.amountComplete >= item.amountRequired)
					{
						if (status < requirement && !item.victoryCondition)
						{
							Reset();
						}
						else if (status < requirement && item.victoryCondition)
						{
							Complete();
						}
					}
					if (item.victoryCondition)
					{
						status = item.amountComplete;
					}
				}
			}
		}

		/// <summary>
		/// Works as SetConditionTypeUpTo, but adds amount to progress instead of taking the
		/// maximum, so repeated calls accumulate.
		/// </summary>
		public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount)
		{
			GameManager gManager = GameManager.Instance;

			if (!RequirementsMatched())
			{
				return;
			}

			foreach (Mission.EndCondition item in endConditions)
			{
				if (item.type == type
					|| (type == Mission.EndConditionType.AllWinConditions && item.victoryCondition)
					|| (type == Mission.EndConditionType.AllLossConditions && !item.victoryCondition)
					|| (type == Mission.EndConditionType.AllConditions))
				{
					item.amountComplete = item.amountComplete + amount;
					if (item.amountComplete >= item.amountRequired)
					{
						if (status < requirement && !item.victoryCondition)
						{
							Reset();
						}
						else if (status < requirement && item.victoryCondition)
						{
							Complete();
						}
					}
					if (item.victoryCondition)
					{
						status = item.amountComplete;
					}
				}
			}
		}

		/// <summary>
		/// A zero arena or car requirement accepts any value. The AI flags must equal the match
		/// settings, and allowMission must equal whether an active mission is running.
		/// </summary>
		private bool RequirementsMatched()
		{
			GameManager gManager = GameManager.Instance;

			if (requiredArenaID != 0
			&& requiredArenaID != gManager.matchSettings.level)
			{
				return false;
			}
			if (requiredP1CarID != 0
			&& requiredP1CarID != gManager.matchSettings.p1Car)
			{
				return false;
			}
			if (requiredP2CarID != 0
			&& requiredP2CarID != gManager.matchSettings.p2Car)
			{
				return false;
			}
			if (gManager.matchSettings.p1AIOn != p1AIOn
			|| gManager.matchSettings.p2AIOn != p2AIOn)
			{
				return false;
			}
			if (((gManager.currentMission != null && gManager.currentMission.active)) != allowMission)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Zeroes status and every end condition, including conditions not matched by the call that
		/// triggered it.
		/// </summary>
		private void Reset()
		{
			status = 0;

			foreach (Mission.EndCondition item in endConditions)
			{
				item.amountComplete = 0;
			}
		}

		/// <summary>
		/// Queues a popup for this challenge, counts it, records its IdKey and saves before
		/// refreshing any DailyChallengeUI found in the scene.
		/// </summary>
		private void Complete()
		{
			PlayerDataObject pData = GameManager.Instance.PlayerData;
			pData.pendingAchievementPopups.Add(this);
			pData.statistics.DailyChallengesCompleted++;
			pData.completedDailyChallenges.Add(IdKey());

			GameManager.Instance.SaveGame();

			DailyChallengeUI dailyChallengeUI = UnityEngine.Object.FindObjectOfType<DailyChallengeUI>();
			if (dailyChallengeUI != null)
			{
				dailyChallengeUI.ShowCompleted();
			}

			UnityEngine.Debug.Log("Daily challenge " + descriptionKey + " completed");
		}
	}
}
