/*
 * Builds a 6 by 7 grid of day slots for the month of GameManager.today, tracks the selected slot
 * and completes video-based daily mission unlocks. Start calls InitCalendar, which, on the first
 * day of a month, also reports the previous month's mission completion percentage to analytics.
 * Cells before the month's first weekday and after its last day get the disabled prefab. The other
 * cells become CalendarSlot objects, are initialised with their date, and may become the selected
 * slot. A slot stores a mission ID and itself through SetPendingDailyMission, and
 * ResolvePendingDailyMission later records the unlock, saves, refreshes that slot and clears the
 * pair.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

using System;
using System.Globalization;
using System.Linq;

public class CalendarController : MonoBehaviour 
{
	[Header("Slot arrangement")]
	public Vector2 slotsOffSet;
	public Vector2 slotPadding;

	[Header("Calendar elements")]
	public GameObject disabledSlotPrefab;
	public GameObject calendarSlotPrefab;


	[SerializeField] public DailyMissionCard dailyMissionCard;
	[SerializeField] public SelectedSlot selectedSlotFrame;
	[SerializeField] public Text monthText;

	protected int year;
	protected int month;

	private List<CalendarSlot> _calendarSlots;
	private CalendarSlot pendingSlot;

	private CalendarSlot _selectedSlot;
	/// <summary>
	/// The setter deselects the previous slot, marks the new one and moves the frame to it; the
	/// value must not be null because IsSelected is set on it.
	/// </summary>
	public CalendarSlot SelectedSlot 
	{ 
		get 
		{ 
			return _selectedSlot; 
		}

		set 
		{
			if (_selectedSlot != null) 
			{
				_selectedSlot.IsSelected = false;
			}

			_selectedSlot = value;
			_selectedSlot.IsSelected = true;

			selectedSlotFrame.MoveToPosition(_selectedSlot.transform.position);
		} 
	}

	/// <summary>
	/// -1 means nothing is pending; ResolvePendingDailyMission only acts on IDs above zero, so 0
	/// also counts as unset.
	/// </summary>
	private int pendingDailyMissionID = -1;

	protected virtual void Awake()
	{

	}

	protected virtual void Start()
	{
		InitCalendar();
	}

	protected bool CheckCompletedDailyMissions(DateTime date)
	{
		int dayID = SingletonBase<GameManager>.Instance.MissionOffsetForDate(date);

		// A day counts as completed when either its offset or the offset plus 20100 is in the
		// completed list.
		if (SingletonBase<GameManager>.Instance.PlayerData.completedDailyMissions.Contains(dayID) || SingletonBase<GameManager>.Instance.PlayerData.completedDailyMissions.Contains(20100 + dayID))
		{
			return true;
		}

		return false;
	}

	protected string GetMonthName(int month)
	{
		var loc = SingletonBase<LocalizationManager>.Instance;
		switch (month) {
		case 1: return loc.GetString("january_month");
		case 2: return loc.GetString("february_month");
		case 3: return loc.GetString("march_month");
		case 4: return loc.GetString("april_month");
		case 5: return loc.GetString("may_month");
		case 6: return loc.GetString("june_month");
		case 7: return loc.GetString("july_month");
		case 8: return loc.GetString("august_month");
		case 9: return loc.GetString("september_month");
		case 10: return loc.GetString("october_month");
		case 11: return loc.GetString("november_month");
		case 12: return loc.GetString("december_month");
		}
		return string.Empty;
	}

	protected virtual void InitCalendar()
	{
		//Date Init
		DateTime today = SingletonBase<GameManager>.Instance.today;
		JulianCalendar julian = new JulianCalendar();
		int daysInThisMonth = julian.GetDaysInMonth(today.Year, today.Month);
		DateTime firstDay = new DateTime(today.Year, today.Month, 1);
		// DayOfWeek runs from Sunday as 0 to Saturday as 6, so this is the number of blank leading
		// cells; a month starting on a Wednesday gives 3.
		int firstDayOffset = (int)firstDay.DayOfWeek;

		if (today.Day == 1)
		{
			Debug.Log("Today is the first day of the month! Cheking completion percentage for last month");
			int percentage = SingletonBase<GameManager>.Instance.calendarManager.PercentageOfCompletedMissionsInMonth(today.AddMonths(-1));
			int percentageSegment = 0;
			// The percentage is bucketed: up to 25 gives 25, 26 to 50 gives 50, 51 to 75 gives 75,
			// and above 75 gives 100.
			if (percentage <= 25)
			{
				percentageSegment = 25;
				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Calendar", "Completed", "Completed <25%" }, 0f);
				// CompletedMissions <=25%
			}
			else if (percentage <= 50 && percentage > 25)
			{
				percentageSegment = 50;
				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Calendar", "Completed", "Completed 25-50%" }, 0f);
				// CompletedMissions 25-50%
			}
			else if (percentage <= 75 && percentage > 50)
			{
				percentageSegment = 75;
				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Calendar", "Completed", "Completed 50-75%%" }, 0f);
				// CompletedMissions 50-75%
			}
			else if (percentage > 75)
			{
				percentageSegment = 100;
				AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Calendar", "Completed", "Completed >75%" }, 0f);
				// CompletedMissions =>75%
			}

			AnalyticsController.FlurryEvent(
				"PERCENTAGE_OF_CALENDAR_MISSIONS_COMPLETED",
				new Dictionary<string, string> {
				{"Percentage Segment", percentageSegment.ToString()},
				{"Percentage", percentage.ToString()}
			});
		}

		monthText.text = GetMonthName(today.Month);

		// day numbers only the active cells, while offset counts every cell from 1 to 42.
		int day = 1;
		int offset = 1;

		// Slots Init
		for (int row = 0; row < 6; row ++)
		{
			for (int column = 0; column < 7; column ++)
			{
				// With firstDayOffset 3 and 30 days, cells 1 to 3 are disabled, cells 4 to 33 hold
				// days 1 to 30, and 34 to 42 are disabled; 42 cells cover the largest case, 6 plus
				// 31.
				if (offset <= firstDayOffset || offset > daysInThisMonth + firstDayOffset)
				{
					// Add a disabled slot
					GameObject slot = (GameObject)Instantiate(disabledSlotPrefab, Vector3.zero, Quaternion.identity, this.transform);
					RectTransform slotRect = slot.GetComponent<RectTransform>();
					// Columns step right by slotPadding.x, and rows step down by slotPadding.y
					// from slotsOffSet.
					slotRect.anchoredPosition = new Vector2(slotsOffSet.x + slotPadding.x * column, slotsOffSet.y - slotPadding.y * row);
				} 
				else 
				{
					// Add an active slot
					GameObject slot = (GameObject)Instantiate(calendarSlotPrefab, Vector3.zero, Quaternion.identity, this.transform);
					RectTransform slotRect = slot.GetComponent<RectTransform>();
					slotRect.anchoredPosition = new Vector2(slotsOffSet.x + slotPadding.x * column, slotsOffSet.y - slotPadding.y * row);

					CalendarSlot calendarSlot = slot.GetComponent<CalendarSlot>();
					calendarSlot.InitSlot(new DateTime(today.Year, today.Month, day));

					// A day chosen earlier takes priority; today is selected only while no day has
					// been chosen, which is marked by a negative value.
					if (SingletonBase<GameManager>.Instance.selectedDailyMission == day)
					{
						calendarSlot.IsSelected = true;
						SelectedSlot = calendarSlot;
					}
					else if (day == today.Day && SingletonBase<GameManager>.Instance.selectedDailyMission < 0)
					{
						calendarSlot.IsSelected = true;
						SelectedSlot = calendarSlot;
					}

					day++;
				}

				offset++;
			}
		}		
	}

	public void ResolvePendingDailyMission()
	{
		// The unlock is added and saved before RefreshSlot, which only opens the card when it
		// finds the ID in unlockedDailyMissions.
		if (pendingDailyMissionID > 0)
		{
			SingletonBase<GameManager>.Instance.PlayerData.unlockedDailyMissions.Add(pendingDailyMissionID);
			SingletonBase<GameManager>.Instance.SaveGame();

			if (pendingSlot != null)
			{
				pendingSlot.RefreshSlot();
			}
			pendingDailyMissionID = -1;
			pendingSlot = null;
		}
		else
		{
			Debug.LogError("ERROR! pending daily mission not set");
		}
	}

	/// <summary>
	/// CalendarSlot calls this just before requesting a rewarded video; the stored pair waits until
	/// ResolvePendingDailyMission runs.
	/// </summary>
	public void SetPendingDailyMission(int missionID, CalendarSlot slot)
	{
		this.pendingDailyMissionID = missionID;
		this.pendingSlot = slot;
	}
}
