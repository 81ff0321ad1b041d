using System;
using Utils;

namespace Serializer
{
	[Serializable]
	public class Statistics
	{
		public int GamesPlayed1PScore;
		public int GamesWon1PScore;
		public int GamesPlayed2PScore;
		public int GamesPlayed1PKot;
		public float KotAverageScore;
		public int HelmetSmashed;
		public int MissionCompleted;
		public int DailyChallengesCompleted;
		public int KilledByMeteor;
		public int KilledByWater;
		public int FlawlessVictories;
		public int Headshots;
		public int UnicornsKilled;
		public float TotalPlayTimeHours;

		//games played with each car and kills by each enemy car, by car id
		public SerializableDictionary<int, int> carPlayTimes = new SerializableDictionary<int, int>();
		public SerializableDictionary<int, int> nemesisKills = new SerializableDictionary<int, int>();

		public Statistics()
		{
		}

		public void IncreasePlayTimesToCar(int carId)
		{
			Increase(carPlayTimes, carId);
		}

		public void AddKillToNemesis(int carId)
		{
			Increase(nemesisKills, carId);
		}

		/// <summary>
		/// Localization key of the car played most, or an empty string before any game.
		/// </summary>
		public string FavoriteCar()
		{
			return CarKey(carPlayTimes);
		}

		/// <summary>
		/// Localization key of the enemy car that smashed the player most, or an empty string.
		/// </summary>
		public string NemesisCar()
		{
			return CarKey(nemesisKills);
		}

		static void Increase(SerializableDictionary<int, int> counts, int carId)
		{
			int count;
			counts.TryGetValue(carId, out count);
			counts[carId] = count + 1;
		}

		static string CarKey(SerializableDictionary<int, int> counts)
		{
			int bestId = -1;
			int best = 0;
			foreach (var pair in counts)
			{
				if (pair.Value > best)
				{
					best = pair.Value;
					bestId = pair.Key;
				}
			}
			if (bestId < 0)
			{
				return string.Empty;
			}
			ContentInfo info = GameManager.Instance.resourceManager.GetCarInfo(bestId);
			return info == null ? string.Empty : info.localizationKey;
		}
	}
}
