using UnityEngine;
using UnityEngine.UI;

public class SlotButtonBehaviour : MonoBehaviour 
{
    public SlotButtonSet[] hasEntries;
    public SlotButtonSet[] hasNotEntries;
    public float defaultContentTextWidth;

    public SoundButton _button;
    public Image _buttonImage;
    public Image _iconImage;
    public Text _contentText;
    public LayoutElement _contentTextLayout;

    /// <summary>
    /// Sets the price or name text and the sprites of the slot button for the item's current
    /// ownership and rarity.
    /// </summary>
    public void RefreshSlotButton(ContentInfo info)
    {
        _button.interactable = true;
        //set the button content text if we don't have the item
        bool has = GameManager.Instance.PlayerHasContentItem(info.itemType, info.id);
        SlotButtonSet[] entries = has ? hasEntries : hasNotEntries;

        //Do not show any text or button if we don't have the content and the rarity is Achievement
        if (has)
        {
            _contentTextLayout.preferredWidth = defaultContentTextWidth;
            _contentText.text = info.LocalizedName;
        }
        else if (info.rarity == Rarity.Achievement)
        {
            _contentTextLayout.preferredWidth = 0;
            _contentText.text = string.Empty;
        }
        else if (info.rarity == Rarity.IAP)
        {
            // The IAP price string has a fixed width of 60 instead of the default, to fit the
            // store's formatted price.
            _contentTextLayout.preferredWidth = 60;
            _contentText.text = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");
        }
        else
        {
            _contentTextLayout.preferredWidth = defaultContentTextWidth;
            _contentText.text = RewardValues.GetRarityBoltPrice(info.rarity).ToString();
        }
        //set the button image, icon, and text color for purchase or unlock,
        int length = entries.Length;
        for (int i = 0; i < length; i++)
        {
            SlotButtonSet set = entries[i];
            if (entries[i].rarity == info.rarity)
            {
                // The icon is hidden when a set has no icon, and shown again for a set that has one.
                if (set.iconSprite == null)
                {
                    _iconImage.gameObject.SetActive(false);
                }
                else
                {
                    _iconImage.sprite = set.iconSprite;
                    _iconImage.gameObject.SetActive(true);
                }
                _buttonImage.sprite = set.buttonUpSprite;

                SpriteState s = new SpriteState();
                s.pressedSprite = set.buttonDownSprite;
                s.disabledSprite = set.disabledSprite;
                _button.spriteState = s;
            }
        }
    }

    public void DisableButton()
    {
        _contentText.gameObject.SetActive(false);
        _iconImage.gameObject.SetActive(false);
        _button.interactable = false;
    }
}
