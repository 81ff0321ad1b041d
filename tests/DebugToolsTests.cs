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
		int cars = GameManager.Instance.PlayerData.openCarIds.Count;

		// a typed call cannot reach the panel any more
		Player.Execute("call DebugTools DebugToolsBehaviour.AddAllContentItems CAR");
		Player.RunFrames(1);
		Assert.Equal(cars, GameManager.Instance.PlayerData.openCarIds.Count);
		Assert.Equal(1500, GameManager.Instance.PlayerData.coins);
	}
}
