using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Holds one calendar mission per date, built lazily from month layout assets on first use.
/// </summary>
public class CalendarManager
{
	//the superstar challenges :  one a day for a whole year, 12 months * 31 days = 372  , but dictionaries can't be serialized by JSONUtility
	private Dictionary<DateTime,Serializer.Mission> _superStarMissionsByDate;

	//flag to initialize missions, when first requested
	private bool _initialized = false;

	//init the dictionary with mission templates
	public void Initialize ()
	{

		_superStarMissionsByDate = new Dictionary<DateTime,Serializer.Mission> ();

		//load all missions from all 12 month layouts
		MissionLayout[] monthsMissions = Resources.LoadAll<MissionLayout> ("MissionLayouts/CalendarLayouts");


		for (int i = 0; i < monthsMissions.Length; i++) {
			
			MissionTemplate[] missionTemplates = monthsMissions [i].Missions;


			//templates are ordered relative to the month, dates are started form 1
			for (int n = 0; n < missionTemplates.Length; n++) {


				MissionTemplate template = missionTemplates [n];
				// Template n is day n+1 of the layout's month; more templates than days throws
				// here.
				DateTime date = new DateTime (monthsMissions [i].year, monthsMissions [i].month, n + 1);

				//create an empty mission to be filled with template values
				Serializer.Mission mission = new Serializer.Mission ();

				// Null template slots leave their day without a mission.
				if (template != null) {


					//convert from missiontemplate to only Mission (changes serialisation)
					mission = MissionTemplateConverter.ConvertTemplateToMission (missionTemplates [n]);

				
					//assign date because the ordering of files should not matter
					mission.date = date;

					//assign dayOffset for mission
					mission.dayOffset = GameManager.Instance.MissionOffsetForDate (mission.date);

					//ID is dayOffset + 20 100
					mission.id = 20100 + mission.dayOffset;

					//add to missions , until the dictionary is made serializable
					_superStarMissionsByDate.Add (mission.date, mission);
				}
			}
		
		}
		_initialized = true;
	}





	//get a Cal.Mission by the requested date set when the template ScriptableObjects were read
	public Serializer.Mission GetCalendarMissionByDate (DateTime date)
	{

		if (!_initialized) {
			Initialize ();
		}

		// Keys are the dates built at midnight, so a date with a time part is not found and null
		// is returned.
		if (!_superStarMissionsByDate.ContainsKey (date)) {
			Debug.LogWarning ("Date " + date.ToShortDateString () + " not found!");
			return null;
		}

		return _superStarMissionsByDate [date];

	}

	//set a Cal.Mission for its date, replacing any existing one
	public void SetCalendarMission (Serializer.Mission mission)
	{

		if (!_initialized) {
			Initialize ();
		}


		//if missionDate doesnt exist, add it. if it does , replace it
		if (!_superStarMissionsByDate.ContainsKey (mission.date)) {
			_superStarMissionsByDate.Add (mission.date, mission);
		} else {
			_superStarMissionsByDate [mission.date] = mission;
		}

	
	}
	//calculate how many missoins are completed for a given month
	public int PercentageOfCompletedMissionsInMonth (DateTime month)
	{

		if (!_initialized) {
			Initialize ();
		}


		//flag marking the number of completed missions
		int completed = 0;

		//fetch count of days in a month, to calculate percentage completed
		JulianCalendar calendar = new JulianCalendar ();

		// The denominator is every day of the month, so days without a mission still count as not
		// completed.
		int missionCountForMonth = calendar.GetDaysInMonth (month.Year, month.Month);

		//loop through all missions run iteration if the mission belongs to the tested month.
		foreach (KeyValuePair<DateTime,Serializer.Mission> mission in _superStarMissionsByDate) {

			if (mission.Key.Year == month.Year) {
				if (mission.Key.Month == month.Month) {
				
					//if this mission in this month is completed, increment
					if (GameManager.Instance.PlayerData.completedDailyMissions.Contains (mission.Value.dayOffset)) {
						completed++;
					}
				}
			}
		}

		//calculate percentage
		int percentage = (completed * 100) / missionCountForMonth;
		Debug.Log ("Completed missions in " + month.ToShortDateString () + (completed + "/" + missionCountForMonth) + " Percentage : " + percentage);

		return percentage;
	}



}
