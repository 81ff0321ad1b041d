using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Button that plays a click sound when it is clicked while interactable.
/// </summary>
public class SoundButton : Button
{
	public string clickSound = "Button click";

	protected override void Start()
	{
		base.Start();
		onClick.AddListener(PlayClickSound);
	}

	private void PlayClickSound()
	{
		if (interactable && !string.IsNullOrEmpty(clickSound))
		{
			// Menu buttons also sound while the game is paused.
			SingletonBase<AudioManager>.Instance.FXPlayOneShot(clickSound, true);
		}
	}
}
