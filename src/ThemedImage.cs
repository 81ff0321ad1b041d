using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies the sprite of the first entry whose theme matches; with no match the image is left
/// unchanged.
/// </summary>
public class ThemedImage : MonoBehaviour
{
	// use the array to set sprite for desired level theme
	public ThemedImageEntry[] entries;

	// Use this for initialization
	protected virtual  void Start ()
	{
		Utils.LevelTheme gameTheme = GameManager.Instance.currentGameTheme;
		ChangeImage (gameTheme);

		
	}
	

	public virtual void ChangeImage (Utils.LevelTheme theme)
	{

		for (int i = 0; i < entries.Length; i++) {
			if (theme == entries [i].theme) {
				Image image = GetComponent<Image> ();

				if (image != null) {
					image.sprite = entries [i].themedSprite;
					// Native size follows the sprite, so themed sprites may change the layout
					// size.
					image.SetNativeSize ();
				}

				break;
			}


		}

	}

}
