/*
 * Tracks the daily login reward streak. TryGetDailyRewardPopup grants at most one reward per day
 * of the server or device clock. Once the time passes nextRewardTime, it moves that time to the
 * next midnight, extends or restarts the streak, fills the given popup and saves.
 */
using System;
using UnityEngine;

namespace Serializer
{
    [Serializable]
    public class DailyReward
	{
		public int consecutiveDays;
		public DateTime previousRewardDate;
		public DateTime nextRewardTime;
		
		public DailyReward()
		{
			consecutiveDays = 0;
		}

		public DailyRewardPopup TryGetDailyRewardPopup(DailyRewardPopup dailyRewardPopupScript)
		{
			//check for tutorial
			bool tutorial = GameManager.Instance.FirstRun;
			
			if (tutorial)
			{
				return null;
			}
			
			DateTime timeNow = GameManager.Instance.GetServerOrDeviceTime();

			Debug.Log("CURR TIME " + timeNow.ToString());
			Debug.Log("NEXT REWARD TIME " + nextRewardTime.ToString());
			
			if (timeNow > nextRewardTime)
			{
				nextRewardTime = timeNow.AddDays(1.0).Date;
				
				DateTime referenceDay = timeNow.Date;
				
				// The streak continues only if today is the day after the last reward. With the
				// last reward on day 10, a claim on day 11 adds one to the count, while a claim on
				// day 12 restarts it at 1.
				if (!referenceDay.Equals(previousRewardDate.AddDays(1.0).Date))
				{
					consecutiveDays = 0;
				}
				
				previousRewardDate = timeNow.Date;
				
				consecutiveDays++;
				
				dailyRewardPopupScript.Init(consecutiveDays, nextRewardTime);
				GameManager.Instance.SaveGame();
				return dailyRewardPopupScript;
			}

			GameManager.Instance.SaveGame();
			
			return null;
		}
		
	}
}
