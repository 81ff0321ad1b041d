/*
 * Toggles like TabButton, then swaps the Image sprite between activeSprite and inactiveSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabSpriteButton : TabButton
{
	public Sprite activeSprite;

	public Sprite inactiveSprite;

	public override void ToggleTabButton (bool isToggled)
	{
		
		base.ToggleTabButton (isToggled);


		_buttonImage.sprite = isToggled ? activeSprite : inactiveSprite;
	}

}
