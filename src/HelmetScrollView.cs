using Utils;

/// <summary>
/// The helmet list of one side of the car selection; the selected helmet goes into p1Helmet for
/// the blue side, p2Helmet for the red one. The golden helmet (999) keeps its info button while
/// locked, which offers it for sale.
/// </summary>
public class HelmetScrollView : ContentScrollView
{
	private const int GoldenHelmetId = 999;

	// 1 for the blue side (player 1), 2 for the red side (player 2).
	public int player = 1;

	protected override ItemType ContentType
	{
		get { return ItemType.Helmet; }
	}

	protected override bool IsBlue
	{
		get { return player != 2; }
	}

	protected override int SelectedId
	{
		get { return IsBlue ? SingletonBase<GameManager>.Instance.matchSettings.p1Helmet : SingletonBase<GameManager>.Instance.matchSettings.p2Helmet; }
		set
		{
			if (IsBlue)
			{
				SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = value;
			}
			else
			{
				SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = value;
			}
		}
	}

	protected override bool Owned(int id)
	{
		return SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds.Contains(id);
	}

	protected override bool HasInfoButton(ContentInfo info)
	{
		return base.HasInfoButton(info) || info.id == GoldenHelmetId;
	}
}
