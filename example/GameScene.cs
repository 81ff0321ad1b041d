using UnityEngine;

/// <summary>
/// Builds the "Game" scene as Unity loads it: the Loader that sets up the match, the camera and
/// the in-game UI.
/// </summary>
public static partial class GameScene
{
	public static void Build()
	{
	}
}
