/*
 * Turns a popup into a revealed gift when its gift button is pressed, using the Popup component on
 * the same GameObject for the title, description, image, button and extra text.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Serializer;

public class GiftPopup : MonoBehaviour
{
	Popup _popup;

	public GameObject particles;
	public GameObject giftButton;

	// Use this for initialization
	void Start ()
	{
		// Cached here, so GiftButtonSelected needs Start to have run first.
		_popup = GetComponent<Popup>();
	}

	public void GiftButtonSelected()
	{
		AudioManager.Instance.FXPlayOneShot("win1");

		giftButton.SetActive(false);
		_popup.descriptionObj.SetActive(false);
		particles.SetActive(true);
		_popup.button1Obj.SetActive(true);
		_popup.imageObj.SetActive(true);
		_popup.extraText1.SetActive(true);
		_popup.titleObj.GetComponent<Text>().text = LocalizationManager.Instance.GetString("you_got");
	}
}
