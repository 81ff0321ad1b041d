/*
 * Checks that Escape raises the static InputManager.KeyDown event as AndroidBackButton, and that
 * EnableAndroidBackButton(false) silences it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityHost;
using Xunit;

public class InputTests : EngineTest
{
	[Fact]
	public void BackKeyRaisesKeyDownOnlyWhileEnabled()
	{
		InputManager input = new GameObject("Input").AddComponent<InputManager>();
		List<InputManager.Keys> keys = new List<InputManager.Keys>();
		InputManager.KeyDownEventHandler handler = delegate (InputManager.Keys key) { keys.Add(key); };
		InputManager.KeyDown += handler;
		try
		{
			Player.Execute("key Escape");
			Player.RunFrames(1);
			Assert.Equal(InputManager.Keys.AndroidBackButton, Assert.Single(keys));

			input.EnableAndroidBackButton(false);
			Player.Execute("key Escape");
			Player.RunFrames(1);
			Assert.Single(keys);
		}
		finally
		{
			// KeyDown is static, so the handler is removed even when an assert fails; otherwise it
			// would keep collecting keys in later tests.
			InputManager.KeyDown -= handler;
		}
	}
}
