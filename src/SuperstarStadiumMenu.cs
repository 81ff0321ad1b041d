/*
 * Menu screen that, on entering, marks the daily mission guide as seen, stores the last visit
 * time, logs an analytics event and, inside a fixed date range, marks the festive calendar as
 * seen.
 */
using UnityEngine; 
using System;

public class SuperstarStadiumMenu : MenuScreenBase {
	
	
	#region Inherited Members

	public override void WillEnterMenu ()
	{
		base.WillEnterMenu ();

		GameManager.Instance.PlayerData.seenGuideItems.Add ("DailyMissionGuide");
		GameManager.Instance.PlayerData.superstarStadiumLastVisitDate = GameManager.Instance.GetServerOrDeviceTime ();
	}


	public override void TransitionToPreviousScreen ()
	{
		
		base.TransitionToPreviousScreen ();
	}






	public override void DidEnterMenu ()
	{
		base.DidEnterMenu ();

		AnalyticsController.GameAnalyticsDesignEvent (new string[] { "Menu","Enter","SuperstarStadiumMenu" }, 0);


		DateTime startDate = new DateTime(2016,12,1);
		DateTime endDate = new DateTime(2016,12,31);

		DateTime todayTimeInUtc = GameManager.Instance.today.Date;

		// Both bounds are inclusive, and .Date strips the time, so any moment of the end day still
		// matches.
		if (todayTimeInUtc >= startDate && todayTimeInUtc <= endDate) {
			GameManager.Instance.PlayerData.seenGuideItems.Add ("festive-calendar-seen");
		}


	}


	protected override void Start ()
	{
		base.Start ();




	}

	public override void Show ()
	{

		base.Show ();




	}

	#endregion


}
