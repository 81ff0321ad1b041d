using Utils;

/// <summary>
/// The car list of one side of the car selection; the selected car goes into p1Car for the blue
/// side, p2Car for the red one.
/// </summary>
public class CarScrollView : ContentScrollView
{
	// 1 for the blue side (player 1), 2 for the red side (player 2).
	public int player = 1;

	protected override ItemType ContentType
	{
		get { return ItemType.Car; }
	}

	protected override bool IsBlue
	{
		get { return player != 2; }
	}

	protected override int SelectedId
	{
		get { return IsBlue ? SingletonBase<GameManager>.Instance.matchSettings.p1Car : SingletonBase<GameManager>.Instance.matchSettings.p2Car; }
		set
		{
			if (IsBlue)
			{
				SingletonBase<GameManager>.Instance.matchSettings.p1Car = value;
			}
			else
			{
				SingletonBase<GameManager>.Instance.matchSettings.p2Car = value;
			}
		}
	}

	protected override bool Owned(int id)
	{
		return SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Contains(id);
	}
}
