/*
 * At startup, gives the Button on this object its normal image and its pressed sprite, both looked
 * up by the android sprite names from the AssetManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePlatformSpecificButtonGraphics : MonoBehaviour {
	
	public string iosButtonUpSpriteName = string.Empty;
	public string iosButtonDownSpriteName = string.Empty;
	public string androidButtonUpSpriteName = string.Empty;
	public string androidButtonDownSpriteName = string.Empty;
	
	void Start () {
		Button button = GetComponent<Button>();
		Image image = GetComponent<Image>();
		// SpriteState is a struct that is assigned to the button as a whole, so the highlighted
		// and disabled sprites stay at their default empty values.
		SpriteState spriteState = new SpriteState();

		image.sprite = SingletonBase<AssetManager>.Instance.GetSprite(androidButtonUpSpriteName);
		spriteState.pressedSprite = SingletonBase<AssetManager>.Instance.GetSprite(androidButtonDownSpriteName);

		button.spriteState = spriteState;
	}
}
