using UnityEngine;

/// <summary>
/// The sprite a ThemedImage shows for one level theme.
/// </summary>
[System.Serializable]
public class ThemedImageEntry
{
	public Utils.LevelTheme theme;
	public Sprite themedSprite;
}
