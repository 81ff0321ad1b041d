using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses a map sprite by event week: weeks 30 to 35 map to six arenas, any other week shows the
/// robot map.
/// </summary>
public class SummerAdventureMap : MonoBehaviour
{
	public Sprite classicArenaMap;
	public Sprite dinoArenaMap;
	public Sprite alienArenaMap;
	public Sprite halloweenArenaMap;
	public Sprite winterArenaMap;
	public Sprite motordromeArenaMap;
	public Sprite robotArenaMap;

	void Start ()
	{
		//image this script is placed on
		var obj = GetComponent<Image> ();

		//current date on the server
		System.DateTime serverDate = GameManager.Instance.GetServerOrDeviceTime ();
		//current week of the year
		int week = HelperMethods.GetIso8601WeekOfYear (serverDate);
		//today's day
		System.DayOfWeek day = HelperMethods.GetDayOfWeek (serverDate);

		//Stars close to sunday are counted to the next week, where sunday is corrected to be bigger
		//e.g friday is week 7 , saturday week 8
		if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Wednesday) {
			// Monday to Wednesday count toward the previous ISO week, so each event week runs
			// Thursday to the next Wednesday.
			week--;
		}


		//check what map needs to be enabled
		if (week == 30) {
			obj.sprite = classicArenaMap;
		} else if (week == 31) {
			obj.sprite = dinoArenaMap;
		} else if (week == 32) {
			obj.sprite = alienArenaMap;
		} else if (week == 33) {
			obj.sprite = halloweenArenaMap;
		} else if (week == 34) {
			obj.sprite = winterArenaMap;
		} else if (week == 35) {
			obj.sprite = motordromeArenaMap;
		} else {
			obj.sprite = robotArenaMap;
		}



	}



}
