using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Titles the event week with the same week shift as SummerAdventureMap; both must change together
/// or map and title disagree.
/// </summary>
public class SummerAdventureText : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

		//text this script is placed on
		Text toolTip = GetComponent<Text> ();

		//localization manager
		LocalizationManager localizationMgr = LocalizationManager.Instance;
		//current date on the server
		System.DateTime serverDate = GameManager.Instance.GetServerOrDeviceTime ();
		//current week of the year
		int week = HelperMethods.GetIso8601WeekOfYear (serverDate);
		//today's day
		System.DayOfWeek day = HelperMethods.GetDayOfWeek (serverDate);

		//Stars close to sunday are counted to the next week, where sunday is corrected to be bigger
		//e.g friday is week 7 , saturday week 8
		if (day == System.DayOfWeek.Monday || day == System.DayOfWeek.Tuesday || day == System.DayOfWeek.Wednesday) {
			week--;
		}


		//check what text needs to be enabled
		if (week == 30) {
			// Week 30 is shown to players as "week 1", so the displayed number is the ISO week
			// minus 29.
			toolTip.text = localizationMgr.GetString ("week") + " 1: " + localizationMgr.GetString ("the_originals");
		} else if (week == 31) {
			toolTip.text = localizationMgr.GetString ("week") + " 2: " + localizationMgr.GetString ("dinosaurs");
		} else if (week == 32) {
			toolTip.text = localizationMgr.GetString ("week") + " 3: " + localizationMgr.GetString ("aliens");
		} else if (week == 33) {
			toolTip.text = localizationMgr.GetString ("week") + " 4: " + localizationMgr.GetString ("halloween");
		} else if (week == 34) {
			toolTip.text = localizationMgr.GetString ("week") + " 5: " + localizationMgr.GetString ("winter");
		} else if (week == 35) {
			toolTip.text = localizationMgr.GetString ("week") + " 6: " + localizationMgr.GetString ("motordrome");
		} else {
			// Outside weeks 30 to 35 the general event title is shown.
			toolTip.text = localizationMgr.GetString ("summer_adventure");
		}
	}

}
