using System;

/// <summary>
/// A theme the game uses during one ISO week of the year.
/// </summary>
[Serializable]
public class TimedThemeEntry
{
	public int week;
	public Utils.LevelTheme theme;
}
