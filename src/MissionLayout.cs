using UnityEngine;

/// <summary>
/// One asset per month for the calendar, or per stadium type for stadium layouts.
/// </summary>
[System.Serializable]
[CreateAssetMenu (fileName = "MissionLayout", menuName = "MissionLayout")]
public class MissionLayout : ScriptableObject
{
	//special STADIUM missions 
	[Tooltip ("This is used for StadiumMissionLayouts")]
	public Serializer.MissionPoolType StadiumType;

	//these are used for the CalendarManager and are ordered by month in the inspector
	[HideInInspector]
	public int year;

	[HideInInspector]
	public int month;

	public MissionTemplate[] Missions;


}
