using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The general popup: a title, a description, up to three extra texts, an image and two buttons.
/// Init fills it before the MenuHandler shows it. Every text is set as given (an empty string
/// clears it); a null image keeps the prefab's image. Button 1 runs its delegate, or hides the popup
/// when it has none; button 2 is hidden when it has no delegate. A duration above 0 hides the popup
/// that many seconds after it is shown.
/// </summary>
public class Popup : PopupBase
{
	public delegate void BtnDelegate();

	public GameObject titleObj;
	public GameObject descriptionObj;
	public GameObject extraText1;
	public GameObject extraText2;
	public GameObject extraText3;
	public GameObject imageObj;
	public GameObject image2Obj;
	public GameObject button1Obj;
	public GameObject button2Obj;

	private float _duration;

	protected override void OnEnable()
	{
		base.OnEnable();
		if (_duration > 0)
		{
			StartCoroutine(HideAfterDuration());
		}
	}

	public void Init(string title, string description, string text1, string text2, string text3,
		Sprite image, Vector2 imageSize, BtnDelegate btn1 = null, BtnDelegate btn2 = null, float duration = -1f)
	{
		SetText(titleObj, title);
		SetText(descriptionObj, description);
		SetText(extraText1, text1);
		SetText(extraText2, text2);
		SetText(extraText3, text3);
		SetImage(image, imageSize);

		if (btn1 != null)
		{
			SetButtonAction(button1Obj, btn1);
		}
		else
		{
			SetButtonAction(button1Obj, Hide);
		}

		if (btn2 != null)
		{
			SetButtonAction(button2Obj, btn2);
		}
		else if (button2Obj != null)
		{
			button2Obj.SetActive(false);
		}

		_duration = duration;
	}

	/// <summary>
	/// A message with a confirm button (callback) and a close button (onHide).
	/// </summary>
	public void Init(string msg, BtnDelegate callback, BtnDelegate onHide)
	{
		Init(string.Empty, msg, string.Empty, string.Empty, string.Empty, null, Vector2.zero, callback, onHide);
	}

	/// <summary>
	/// Puts the up sprite on the button's image and the down sprite in its pressed state.
	/// </summary>
	public void SetButtonImage(GameObject button, Sprite upSprite, Sprite downSprite)
	{
		if (button == null)
		{
			return;
		}
		Image image = button.GetComponent<Image>();
		if (image != null)
		{
			image.sprite = upSprite;
		}
		Button buttonScript = button.GetComponent<Button>();
		if (buttonScript != null)
		{
			SpriteState state = buttonScript.spriteState;
			state.pressedSprite = downSprite;
			buttonScript.spriteState = state;
		}
	}

	private void SetText(GameObject textObj, string text)
	{
		if (textObj == null)
		{
			return;
		}
		Text label = textObj.GetComponent<Text>();
		if (label == null)
		{
			label = textObj.GetComponentInChildren<Text>(true);
		}
		if (label != null)
		{
			label.text = text ?? string.Empty;
		}
	}

	/// <summary>
	/// imageSize scales the sprite's own size, e.g. (2, 2) shows it twice as large; a zero size
	/// keeps the sprite's native size.
	/// </summary>
	private void SetImage(Sprite sprite, Vector2 imageSize)
	{
		if (sprite == null || imageObj == null)
		{
			return;
		}
		Image image = imageObj.GetComponent<Image>();
		if (image == null)
		{
			return;
		}
		image.sprite = sprite;
		image.SetNativeSize();
		RectTransform rect = imageObj.GetComponent<RectTransform>();
		if (rect != null && (imageSize.x != 0f || imageSize.y != 0f))
		{
			rect.sizeDelta = new Vector2(imageSize.x * sprite.rect.width, imageSize.y * sprite.rect.height);
		}
	}

	private void SetButtonAction(GameObject buttonObj, BtnDelegate action)
	{
		if (buttonObj == null)
		{
			return;
		}
		Button button = buttonObj.GetComponent<Button>();
		if (button == null)
		{
			button = buttonObj.GetComponentInChildren<Button>(true);
		}
		if (button != null)
		{
			button.onClick.AddListener(() => { action(); });
		}
	}

	private IEnumerator HideAfterDuration()
	{
		yield return new WaitForSeconds(_duration);
		Hide();
	}
}
