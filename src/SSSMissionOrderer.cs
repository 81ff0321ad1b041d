/*
 * Holds mission layouts in a year-to-month map and exposes the missions of the month shown.
 * Initialize rebuilds the map from layouts loaded from Resources. NextMonth and PreviousMonth step
 * the shown month across year ends and then refresh missionListShown. That refresh creates an
 * empty layout in memory for any month that has none.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class SSSMissionOrderer : MonoBehaviour
{

    [HideInInspector]
    public DateTime currentDate;
    [HideInInspector]
    public int daysInShownMonth;

    public MissionTemplate[] missionListShown;

    /// <summary>
    /// Keyed by year and then by month from 1 to 12, with at most one layout for each month.
    /// </summary>
    public Dictionary<int, Dictionary<int, MissionLayout>> calendar;

    [HideInInspector]
    public int yearShown = 2016;
    [HideInInspector]
    public int monthShown = 1;

    void Awake()
    {
        // The shown month starts at today's local date, which replaces the fields' initial values.
        yearShown = DateTime.Today.Year;
        monthShown = DateTime.Today.Month;
        Initialize();
    }

    void Initialize()
    {
        calendar = new Dictionary<int, Dictionary<int, MissionLayout>>();

        //Load all layouts...
        MissionLayout[] layouts = Resources.LoadAll<MissionLayout>("MissionLayouts/CalendarLayouts");
        Debug.Log("Layouts count " + layouts.Length);

        //Add all layouts to the calendar...
        for (int i = layouts.Length - 1; i >= 0; i--)
        {
            if (!calendar.ContainsKey(layouts[i].year))
            {
                calendar.Add(layouts[i].year, new Dictionary<int, MissionLayout>());
            }
            if (calendar[layouts[i].year].ContainsKey(layouts[i].month))
            {
                Debug.LogWarning("Duplicate layouts for the same month: " + layouts[i].year + "-" + layouts[i].month);
                // The layout placed first for the month stays, and the remaining layouts are
                // still added.
                continue;
            }
            calendar[layouts[i].year].Add(layouts[i].month, layouts[i]);
        }

    }

    public void UpdateLists()
    {
        // Rebuilding the map drops any layouts that UpdateMissionListShown created in memory.
        Initialize();
    }

    /// <summary>
    /// Navigating forward on the missions calendar.
    /// </summary>
    public void NextMonth()
    {
        monthShown++;
        // For example, month 12 of a year steps to month 1 of the next year, and PreviousMonth
        // does the reverse.
        if (monthShown > 12)
        {
            monthShown = 1;
            yearShown++;
        }
        UpdateMissionListShown();
    }

    /// <summary>
    /// Navigating backward on the missions calendar.
    /// </summary>
    public void PreviousMonth()
    {
        monthShown--;
        if (monthShown < 1)
        {
            monthShown = 12;
            yearShown--;
        }
        UpdateMissionListShown();
    }

    public void UpdateMissionListShown()
    {
        // Building the map on demand lets this run even when it is called before Awake.
        if (calendar == null)
        {
            Initialize();
        }
        if (!calendar.ContainsKey(yearShown))
        {
            calendar.Add(yearShown, new Dictionary<int, MissionLayout>());
        }
        var monthsForYear = calendar[yearShown];
        if (!monthsForYear.ContainsKey(monthShown))
        {
            //There is no layout for the selected month, lets create a new one...
            MissionLayout layout = CreateNewLayout(monthShown, yearShown);
            calendar[yearShown].Add(monthShown, layout);
        }

        missionListShown = calendar[yearShown][monthShown].Missions;

    }

    MissionLayout CreateNewLayout(int month, int year)
    {
        MissionLayout ms = ScriptableObject.CreateInstance<MissionLayout>();
        int daysInMonth = DateTime.DaysInMonth(year, month);

        // The array holds one empty slot per day, so a 31-day month gets 31 null entries and a
        // leap-year February gets 29.
        MissionTemplate[] missionsForMonth = new MissionTemplate[daysInMonth];
        ms.Missions = missionsForMonth;

        ms.month = month;
        ms.year = year;

        string path = "MissionLayouts/CalendarLayouts";
        string name = year + "_" + month + "_layout";

        return ms;

    }
}
