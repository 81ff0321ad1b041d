using System;
using System.Globalization;

public static class HelperMethods
{
	/// <summary>
	/// ISO 8601 week of the year: weeks start on Monday and week 1 holds the year's first Thursday.
	/// </summary>
	public static int GetIso8601WeekOfYear(DateTime date)
	{
		DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
		if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
		{
			date = date.AddDays(3);
		}
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	public static DayOfWeek GetDayOfWeek(DateTime date)
	{
		return CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
	}
}
