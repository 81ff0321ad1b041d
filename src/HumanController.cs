/// <summary>
/// Control of a human player. Each player has a forward and a backward button on the game UI; the
/// UI reports presses and releases here and the car reads the result every frame. Forward means
/// the way the player's car faces: right for player 1 and left for the mirrored player 2.
/// </summary>
public class HumanController : ICarController
{
	// Buttons held down, by player (index 0 for player 1, 1 for player 2).
	private static bool[] _forwardDown = new bool[2];
	private static bool[] _backwardDown = new bool[2];

	private int _player;

	public HumanController(int player)
	{
		_player = player;
	}

	/// <summary>
	/// Forward and backward together cancel out. Player 1 faces right, which is a negative control
	/// value, so its values are negated; player 2 is mirrored and faces left.
	/// </summary>
	public float GetControl()
	{
		int index = _player - 1;
		if (index < 0 || index >= _forwardDown.Length)
		{
			return 0f;
		}

		float control = 0f;
		if (_forwardDown[index])
			control += 1f;
		if (_backwardDown[index])
			control -= 1f;

		if (_player == 1)
			control = -control;

		return control;
	}

	public void Destroy()
	{
	}

	public static void SetButton(int player, bool forward, bool down)
	{
		int index = player - 1;
		if (index < 0 || index >= _forwardDown.Length)
		{
			return;
		}

		if (forward)
			_forwardDown[index] = down;
		else
			_backwardDown[index] = down;
	}

	/// <summary>
	/// Lets go of every button, e.g. when the game is paused or a new scene starts.
	/// </summary>
	public static void ReleaseAll()
	{
		for (int i = 0; i < _forwardDown.Length; i++)
		{
			_forwardDown[i] = false;
			_backwardDown[i] = false;
		}
	}
}
