using Utils;

/// <summary>
/// The arena list of the car selection (only the arenas allowed in king of the hill for that mode);
/// the selected arena goes into the match settings as the level.
/// </summary>
public class ArenaScrollView : ContentScrollView
{
	private bool _kothModeLevels;

	/// <summary>
	/// Whether the list holds only the arenas allowed in king of the hill; it applies from the next
	/// Refresh.
	/// </summary>
	public void SetKothModeLevels(bool kothModeLevels)
	{
		_kothModeLevels = kothModeLevels;
	}

	protected override ItemType ContentType
	{
		get { return ItemType.Level; }
	}

	protected override int SelectedId
	{
		get { return SingletonBase<GameManager>.Instance.matchSettings.level; }
		set { SingletonBase<GameManager>.Instance.matchSettings.level = value; }
	}

	protected override bool Owned(int id)
	{
		return SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Contains(id);
	}

	protected override bool Listed(ContentInfo info)
	{
		return !_kothModeLevels || info.allowedInKothMode;
	}
}
