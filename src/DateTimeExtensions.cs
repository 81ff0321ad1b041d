/*
 * Adds a Copy extension that rebuilds a DateTime from its ticks and kind.
 */
using System;

public static class DateTimeExtensions
{
	public static DateTime Copy(this DateTime dateTime)
	{
		return new DateTime(dateTime.Ticks, dateTime.Kind);
	}
}
