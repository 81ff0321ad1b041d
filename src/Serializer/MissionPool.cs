/*
 * Holds one mission pool's saved progress: the active mission, counts, used ids and finished ids.
 * It also carries configuration fields marked NonSerialized, which loading leaves at their
 * defaults and other code must refill. PoolWithAction builds a pool from a setup action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Utils;

namespace Serializer
{
	[Serializable]
	public class MissionPool
	{
		public MissionPoolType id;
		public Mission activeMission;
		public int missionsCompleted;
		public int missionsUnlocked = 1;
		public int missionsUntilBoss;
		public List<int> usedMissionIds;
		public bool lockOpened;
		public int bossMissionsWon;
		/// <summary>
		/// Read by the Mission coin totals and by PlayerDataObject.HasCompletedMission to tell
		/// repeat plays from first completions.
		/// </summary>
		public SerializableSet<int> finishedMissionIds;
		[NonSerialized]
		public List<Mission> missions;
		[NonSerialized]
		public string nameKey;
		[NonSerialized]
		public int bossBattleFrequency;
		[NonSerialized]
		public int limitToOpen;
		[NonSerialized]
		public string cardName;
		[NonSerialized]
		public bool locked;
		[NonSerialized]
		public string lockedScreenBg;
		[NonSerialized]
		public int usedMissionListLength;
		[NonSerialized]
		public string musicFile;
		[NonSerialized]
		public string scrollViewItemPrefabName;
		[NonSerialized]
		public int menuBackgroundLevelID;
		[NonSerialized]
		public int unlockPrice;

		[OptionalField]
		public int hardcoreMissionsUnlocked = 1;

		public MissionPool()
		{
		}

		public static MissionPool PoolWithAction(Action<MissionPool> action)
		{
			MissionPool pool = new MissionPool();

			action(pool);

			return pool;
		}
	}
}
