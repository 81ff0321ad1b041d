/*
 * One slot of an inventory page. PopulateSlot either fills it from a ContentInfo or, given null,
 * hides its thumb and frame, sets the inactive background and disables the button. Refresh shows
 * the thumb at full color for owned items or darkened by _dim otherwise, updates the slot button
 * and sizes the thumb by item type. A click makes this the scroll view's active slot, then opens
 * the info dialog through the scroll view's DialogManager or, for unowned IAP items, shows the
 * store popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryPageSlot : MonoBehaviour 
{
	[Header("Item info")]
	public SlotThumbBehavior thumbBehavior;
	public Image slotBackground;

	private RarityFrameBehaviour _rarityFrame;

    private ContentInfo _info;
    private float _dim;
    private Image[] _slotImages;
    private bool _hasContent;

    public bool HasContent
    {
        get { return _hasContent; }
        private set { _hasContent = value; }
    }

	public ContentInfo Info
	{
	    get { return _info; }
        set { _info = value; }
	}

    /// <summary>
    /// Must run before PopulateSlot, since Refresh and DisableSlot use thumbBehavior. It replaces
    /// any inspector assignment with the first child SlotThumbBehavior.
    /// </summary>
    public void InitInventoryPageSlot()
    {
        _slotImages = GetComponentsInChildren<Image>();
        thumbBehavior = GetComponentInChildren<SlotThumbBehavior>();
    }

    public void PopulateSlot(ContentInfo info)
    {
        if(_rarityFrame == null)
        {
            _rarityFrame = GetComponentInChildren<RarityFrameBehaviour>();
        }

        // Registered before the null check, so empty slots get the listener too; DisableSlot then
        // makes their button non-interactable.
        GetComponentInChildren<SoundButton>().onClick.AddListener(() => { OnSlotButtonClick(); });

        if (info != null)
        {
            _info = info;
            Refresh();
        }
        else
        {
            // A null info leaves _info as it was.
            DisableSlot();
        }
    }

    public void Refresh()
    {
        // Slots that were never given content are left untouched.
        if(_info == null)
        {
            return;
        }

        thumbBehavior.ThumbImage = GameManager.Instance.resourceManager.GetItemThumb(_info.itemType, _info.id);
        _rarityFrame.Rarity = _info.rarity;

        //darken the thumb of content not unlocked
        //enable the button state for purchase/dlock status
        if(GameManager.Instance.PlayerHasContentItem(_info.itemType, _info.id))
        {
            thumbBehavior.SetThumbImageColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton(_info);
        }
        else// cache the thumb color, and darken it when we don't have content. Use slotted selectables as button now
        {
            // Multiplies the thumb's current RGB by _dim and forces full alpha.
            Color col = thumbBehavior.GetThumbColor();
            thumbBehavior.SetThumbImageColor(new Color(col.r * _dim, col.g * _dim, col.b * _dim, 1));
            GetComponentInChildren<SlotButtonBehaviour>().RefreshSlotButton(_info);
        }
        //handle variable size thumbs for different content types
	    switch(_info.itemType)
        {
            case Utils.ItemType.Car:
                thumbBehavior.SetThumbImageSize(new Vector2(1.15f, 1.15f));
                break;
            case Utils.ItemType.Helmet:
                thumbBehavior.SetThumbImageSize(new Vector2(3, 3));
                break;
            case Utils.ItemType.Level:
                thumbBehavior.SetThumbImageSize(new Vector2(.8f, .8f));
                break;
        }
    }

    /// <summary>
    /// Needs an InventoryScrollView among the parents, and for IAP items also a MenuHandler.
    /// </summary>
    private void OnSlotButtonClick()
    {
        //get the inventory scroll view inside which this page is
        InventoryScrollView scrollView = GetComponentInParent<InventoryScrollView>();
        //set this content info as the active slot in the scrollview to update new item indicator if it's there
        scrollView.ActiveSlot = this;

        // Owned IAP items open the dialog like any other item; only unowned ones go to the store
        // popup.
        if (_info.rarity == Rarity.IAP)
        {
            if (GameManager.Instance.PlayerHasContentItem(_info.itemType, _info.id) == true)
            {
                scrollView.DialogManager.ShowContentItemInfoDialog(_info, true);
            }
            else
            {
                MenuHandler menuHandler = GetComponentInParent<MenuHandler>();

                Popup popup = menuHandler.GetPopup(Utils.Popups.Iap);


                Popup.BtnDelegate btn1 = () => { AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Dismissed" }); popup.Hide(); };
                Popup.BtnDelegate btn2 = () => {
                                        // In the editor the item is granted directly before the
                                        // store request is made.
                                        if (Application.isEditor)
                                        {
                                            GameManager.Instance.AddContentItemToPlayer(_info.itemType, _info.id);
                                        }
                                        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Buy Button Clicked", DriveAheadStoreAssets.GOLDEN_HELMET.Name });
                                        GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId);
                                        // Refresh runs right after the buy request, so the slot
                                        // shows whatever ownership the GameManager reports at that
                                        // moment.
                                        Refresh();
                                        popup.Hide();

                                    };

                Vector2 IconSize = new Vector2(4, 4);
                string priceString = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");

                popup.Init(_info.LocalizedName, LocalizationManager.Instance.GetString("golden_helmet_description"), priceString, string.Empty, string.Empty, GameManager.Instance.resourceManager.GetItemThumb(_info.itemType, _info.id), IconSize, btn1, btn2);
                AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Shown" });
                menuHandler.ShowPopup(popup, false);
            }
        }
        else
        {
            //show info dialog for this content item. If we don't have content, show the purchase button as well
            scrollView.DialogManager.ShowContentItemInfoDialog(_info, true);
        }

    }

    /// <summary>
    /// Leaves _info unchanged; the background switches to its inactive sprite.
    /// </summary>
    private void DisableSlot()
    {
        //hide the thumb, disable the rarity frame, disable the slot background, disable the slot button
        thumbBehavior.gameObject.SetActive(false);
        _rarityFrame.gameObject.SetActive(false);
        GetComponentInChildren<SlotBackground>().IsActive = false;
        GetComponentInChildren<SlotButtonBehaviour>().DisableButton();
    }
}
