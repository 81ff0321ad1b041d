using UnityEngine;
using UnityHost;
using Xunit;

/// <summary>
/// Job 34: the debug panel in the release player.
/// </summary>
public class DebugToolsTests : EngineTest
{
	[Fact]
	public void PanelRemovesItselfAtStartAndGrantsNothing()
	{
		StartGame();
		Assert.Null(GameObject.Find("DebugTools"));
		Assert.Null(Object.FindObjectOfType<DebugToolsBehaviour>());
		Assert.Equal(5, GameManager.Instance.PlayerData.openCarIds.Count);
		Assert.Equal(1500, GameManager.Instance.PlayerData.coins);
	}

	[Fact]
	public void ATypedLineRightAfterTheMenuLoadsAgainFindsNoPanel()
	{
		StartGame();
		Player.Execute("click 1P");
		Player.RunFrames(20);
		Player.Execute("click Classic");
		Player.RunFrames(20);
		Player.Execute("click Canvas/CarSelection/CarsBlue/Content/Car7");
		Player.Execute("click Play");
		Player.RunFrames(5);
		Assert.NotNull(Object.FindObjectOfType<Loader>());

		// the back key leaves the match: the menu is loaded by the end of that frame
		Player.Execute("key Escape");
		Player.RunFrames(1);
		Assert.NotNull(Object.FindObjectOfType<MenuHandler>());
		Assert.Null(Player.FindPath("DebugTools"));
	}
}
