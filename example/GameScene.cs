using UnityEngine;

/// <summary>
/// Builds the "Game" scene as Unity loads it: the Loader that sets up the match, the camera and
/// the in-game UI, and the mission screens shown in a match.
/// </summary>
public static partial class GameScene
{
	// The in-game canvas, made by BuildMatch for the parts built after it.
	static Transform _canvas;

	public static void Build()
	{
		BuildMatch();
		BuildMissionUi();
	}

	static partial void BuildMatch();
	static partial void BuildMissionUi();
}
