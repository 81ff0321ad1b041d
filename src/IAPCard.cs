/*
 * Fills one shop card's UI parts: the amount text, button label, picture, coin icon and an
 * optional special coin amount. Each optional reference is null-checked, and a missing one makes
 * the call return early. Setting a special amount sizes the strike line to the width of the coin
 * text and shows it; Awake keeps the line hidden until then. The text setters also apply the
 * current localization font.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IAPCard : MonoBehaviour
{
    public Text textWithCoinIcon;
    public Text textWithoutCoinIcon;
    public Button buyButton;
    public Text buttonText;
    public Image image;
    public GameObject coinImage;
    public Text specialCoinAmount;
    public Image strikeTrought;

    void Awake()
    {
        if (strikeTrought != null) {
            strikeTrought.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Only one of the two texts is written. The other keeps whatever it held.
    /// </summary>
    public void SetCoinAmount(string amount, bool withCoin)
    {
        if (withCoin) {
            textWithCoinIcon.text = amount;
            textWithCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
        } else {
            textWithoutCoinIcon.text = amount;
            textWithoutCoinIcon.font = LocalizationManager.Instance.GetCurrentFontFamily();
        }
    }

    public Button GetButton()
    {
        return buyButton.GetComponent<UnityEngine.UI.Button>();
    }

	public void SetButtonText (string text)
	{
        if (buttonText == null) {
            return;
        }

        buttonText.text = text;
        buttonText.font = LocalizationManager.Instance.GetCurrentFontFamily();
	}

    public void SetPicture(Sprite picture, Vector3 scale)
    {
        if (image == null) {
            return;
        }

        image.sprite = picture;
        // The rect is sized to the sprite's pixel size and then scaled. For example, a 64x64
        // sprite at scale 1.3 displays at about 83x83 units.
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(picture.rect.width, picture.rect.height);
        image.GetComponent<RectTransform>().transform.localScale = scale;
    }

    public void ToggleCoinImage(bool show)
    {
        if (coinImage == null) {
            return;
        }

        if (show && !coinImage.activeInHierarchy) {
            coinImage.SetActive(true);
        } else if (!show && coinImage.activeInHierarchy) {
            coinImage.SetActive(false);
        }
    }

    public void SetSpecialCoinAmount (int amount)
    {
        if (specialCoinAmount == null) {
            return;
        }

        specialCoinAmount.text = amount.ToString();
        specialCoinAmount.font = LocalizationManager.Instance.GetCurrentFontFamily();

        if (strikeTrought == null) {
            return;
        }

        // The width is measured from textWithCoinIcon, so SetCoinAmount with the coin flag must
        // run first. Characters are requested into the font texture so that GetCharacterInfo can
        // find them.
        var font = textWithCoinIcon.font;
        font.RequestCharactersInTexture(textWithCoinIcon.text, font.fontSize, FontStyle.Normal);

        var charInfo = new CharacterInfo();
        int sumWidth = 0;

        foreach (char c in textWithCoinIcon.text) {
            font.GetCharacterInfo(c, out charInfo, font.fontSize);
            sumWidth += charInfo.advance;
        }

        var strikeTroughTransform = strikeTrought.GetComponent<RectTransform>();
        // The width is the sum of the glyph advances plus 8, and the height is kept. Three glyphs
        // of advance 12 give a width of 44.
        strikeTroughTransform.sizeDelta = new Vector2(sumWidth + 8, strikeTroughTransform.sizeDelta.y);
        strikeTrought.gameObject.SetActive(true);
    }
}
