/*
 * Each frame, turns an Escape key press, which Unity reports for the Android back button, into the
 * static KeyDown event, unless EnableAndroidBackButton(false) has switched it off.
 */
using UnityEngine;

public class InputManager : SingletonBase<InputManager>
{
	public enum Keys
	{
		AndroidBackButton
	}

	public delegate void KeyDownEventHandler(Keys key);

	private bool _androidBackButtonEnabled = true;

	public static event KeyDownEventHandler KeyDown;

	private void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		if (!_androidBackButtonEnabled)
		{
			return;
		}
		OnKeyDown(Keys.AndroidBackButton);
	}

	public void EnableAndroidBackButton(bool enabled)
	{
		_androidBackButtonEnabled = enabled;
	}

	private void OnKeyDown(Keys key)
	{
		if (InputManager.KeyDown != null)
		{
			InputManager.KeyDown(key);
		}
	}
}
