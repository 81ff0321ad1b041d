// Stand-in for the device year-class plug-in (AndroidYearClass): the year comes from the setting ANDROID_YEAR_CLASS (environment variable, default 2016).
using System;

public class AndroidYearClass
{
	public static int GetAndroidYearClass()
	{
		int year;
		if (int.TryParse(Environment.GetEnvironmentVariable("ANDROID_YEAR_CLASS"), out year))
		{
			return year;
		}
		return 2016;
	}
}
