/*
 * Drives a content item info dialog. Assigning ContentInfo fills in the rarity frame, colors,
 * name, thumb and one of three things: stats, an unlock condition or a bolt price button. The same
 * Refresh runs again whenever the GameManager reports a player data change. The purchase button
 * either opens an IAP popup, spends bolts through the GameManager, or shows a not-enough-bolts
 * popup. A successful bolt purchase raises the purchase event and runs a sequence that hides the
 * purchase button, animates the thumb, rewrites the description and scales in the confirm button.
 * IsAnimating stays true while the scale and purchase coroutines run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InventoryDialog : MonoBehaviour 
{
    public delegate void DoOnInventoryDialogEvent();

    /// <summary>
    /// Per-rarity text and outline colors set in the inspector. Refresh applies every entry whose
    /// rarity matches the item, so with duplicate rarities the last entry wins.
    /// </summary>
    [System.Serializable]
    private struct InventoryDialogRarityColors
    {
        public Rarity rarity;
        public Color textColor;
        public Color strokeColor;
    }

    #region events
    /// <summary>
    /// Both events start with an empty handler, so raising them with no outside subscribers runs
    /// nothing rather than failing.
    /// </summary>
    public event DoOnInventoryDialogEvent OnInventoryDialogPurchaseEvent = () => { return; };
    public event DoOnInventoryDialogEvent OnInventoryDialogHideEvent = () => { return; };
    #endregion

    [Header("Animation Variables")]
    public AnimationCurve scaleEasingCurve;
    public float scaleEasingSpeed;

    [Header("Dialog components")]
    public Text rarityLabel;
    public ThumbBehaviour itemThumb;
    public RarityFrameBehaviour itemRarityFrame;
    public Text itemName;
    public Text descriptionText;
    public Text statsText;
    public Button closeButton;
    public Button purchaseButton;
    public Button confirmButton;

    [SerializeField] private InventoryDialogRarityColors[] textColors;
    private Transform _transform;
    private ContentInfo _info;

    /// <summary>
    /// True from the start to the end of each scale sequence and of the purchase sequence.
    /// </summary>
    public bool IsAnimating;

    /// <summary>
    /// Setting the info rebuilds every label at once, so it must be assigned before the dialog is
    /// shown or scaled in, because those routines read _info.
    /// </summary>
    public ContentInfo ContentInfo
    {
        get { return _info; }
        set
        {
            _info = value;
            Refresh();
        }
    }

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// Both action buttons start hidden. ScaleAnimationRoutine scales in the purchase button, and
    /// PurchaseAnimation scales in the confirm button only after a purchase.
    /// </summary>
    void Start()
    {
        closeButton.onClick.AddListener(() => { HideDialog(); });
        purchaseButton.onClick.AddListener(() => { PurchaseContentItemWithBolts(); });
        confirmButton.onClick.AddListener(() => { HideDialog(); });
        confirmButton.gameObject.SetActive(false);
        purchaseButton.gameObject.SetActive(false);
        SubscribeToPlayerDataChange(true);
    }

    void OnDestroy()
    {
        SubscribeToPlayerDataChange(false);
    }

    /// <summary>
    /// The handler is always removed before it is added, so repeated subscribe calls never register
    /// Refresh twice from here. If no GameManager exists, nothing is subscribed.
    /// </summary>
    private void SubscribeToPlayerDataChange(bool subscribe)
    {
        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.OnPlayerDataChange -= Refresh;
            if (subscribe)
            {
                gm.OnPlayerDataChange += Refresh;
            }
        }
    }

    /// <summary>
    /// Needs _info to be set, since the player data event can call this at any time after Start.
    /// </summary>
    private void Refresh()
    {
        //set the rarity frame graphic
        itemRarityFrame.Rarity = _info.rarity;
        //set the rarity label text and color
        for(int i = 0; i < textColors.Length; i++)
        {
            // If no entry matches the rarity, the labels keep whatever colors they had before.
            InventoryDialogRarityColors color = textColors[i];
            if(color.rarity == _info.rarity)
            {
				rarityLabel.color = color.textColor;
				rarityLabel.GetComponent<Outline> ().effectColor = color.strokeColor;
				statsText.color = color.textColor;
				statsText.GetComponent<Outline> ().effectColor = color.strokeColor;
            }
        }
        //fill out the item info
        itemName.text = _info.LocalizedName;
        rarityLabel.text = _info.GetRarityString();
        //fill out purchase buttons or stats
        if(GameManager.Instance.PlayerHasContentItem(_info.itemType, _info.id))//purchased
        {
            //set the thumb image
            itemThumb.ThumbImage = GameManager.Instance.resourceManager.GetItemThumb(_info.itemType, _info.id);
            // Owned items show only name, rarity and thumb. The description and stats are cleared.
            descriptionText.text = string.Empty;
            statsText.text = string.Empty;
        }
        else
        {
            itemName.text = _info.LocalizedName;
            //set the thumb image
            itemThumb.ThumbImage = GameManager.Instance.resourceManager.GetItemThumb(_info.itemType, _info.id);
            // Default text for locked items. The Achievement branch replaces it, the IAP branch
            // keeps it, and the IAP branch also leaves the stats text as it was.
            descriptionText.text = LocalizationManager.Instance.GetString("unlock");
            //check if the item can be unlocked via achievements
            if(_info.rarity == Rarity.Achievement)
            {
                descriptionText.gameObject.SetActive(true);
                descriptionText.text = LocalizationManager.Instance.GetString("how_to_get");
                // The stats label is reused here to show the achievement condition.
                statsText.text = StaticDataObjects.GetAchievementConditionForItem(_info.itemType, _info.id).GetLocalizedDescription();
            }
            else if(_info.rarity == Rarity.IAP)
            {
            }
            else//purchasable
            {
                //set the purchase button price
                purchaseButton.GetComponentInChildren<Text>(true).text = _info.GetBoltPrice().ToString();
                //if we don't have enough bolts disabled the button
                if(GameManager.Instance.PlayerHasEnoughBolts(_info.GetBoltPrice()))
                {
                    // The shown price and the availability check both use GetBoltPrice, so the
                    // button state matches the displayed number.
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.Available);
                }
                else
                {
                    purchaseButton.GetComponent<ButtonState>().ChangeButtonState(ButtonStateID.NotAvailable);
                }
                statsText.text = string.Empty;
            }
        }

        //handle variable size thumbs for different content types
	    switch(_info.itemType)
        {
            // Sizes are multiples of the sprite's pixel rect, so this must follow the thumb
            // assignment above. For example, a 100x80 sprite becomes 115x92 for a Car, while other
            // item types keep the native size.
            case Utils.ItemType.Car:
                itemThumb.SetThumbImageSize(new Vector2(1.15f, 1.15f));
                break;
            case Utils.ItemType.Helmet:
                itemThumb.SetThumbImageSize(new Vector2(3, 3));
                break;
            case Utils.ItemType.Level:
                itemThumb.SetThumbImageSize(new Vector2(.8f, .8f));
                break;
        }
    }

    /// <summary>
    /// There are three outcomes. IAP items open the store popup without spending bolts. A bolt
    /// purchase that succeeds notifies listeners before the unlock animation starts. A refused one
    /// shows the no-bolts popup and plays its sound.
    /// </summary>
    public void PurchaseContentItemWithBolts()
    {
        if (_info.rarity == Rarity.IAP)
        {
            MenuHandler menuHandler = GetComponentInParent<MenuHandler>();

            Popup popup = menuHandler.GetPopup(Utils.Popups.Iap);


            // Dismiss logs an analytics event and hides the popup. Buy logs and forwards to the
            // IAPManager, and this method does not wait for the store's result.
            Popup.BtnDelegate btn1 = () => { AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Dismissed" }); popup.Hide(); };
            Popup.BtnDelegate btn2 = () => { AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Buy Button Clicked", DriveAheadStoreAssets.GOLDEN_HELMET.Name }); GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId); };

            Vector2 IconSize = new Vector2(4, 4);
            string priceString = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");

            popup.Init(_info.LocalizedName, LocalizationManager.Instance.GetString("golden_helmet_description"), priceString, string.Empty , string.Empty, GameManager.Instance.resourceManager.GetItemThumb(_info.itemType, _info.id), IconSize, btn1, btn2);
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Golden Helmet Popup", "Shown" });
            menuHandler.ShowPopup(popup, false);
        }
        else if (GameManager.Instance.PurchaseContentItemWithBolts(_info.itemType, _info.id) == true)
        {
            Debug.Log("purchased item");
            NotifyInventoryDialogPurchaseEvent();
            StartCoroutine(PurchaseAnimation());
        }
        else
        {
            Debug.Log("not purchased item");
            MenuHandler menu = GetComponentInParent<MenuHandler>();
            Popup popup = menu.GetPopup(Utils.Popups.NoBoltsPopup);
            // Single button that only closes the popup; the second button delegate is passed as
            // null.
            Popup.BtnDelegate del = () =>
            {
                popup.Hide();
            };
            popup.Init(LocalizationManager.Instance.GetString("not_enough_bolts"), LocalizationManager.Instance.GetString("receive_bolts_from_prize_machine"), "", "", "", null, new Vector2(), del, null);
            menu.ShowPopup(popup, true);
            AudioManager.Instance.FXPlayOneShot("missing bolts garage");
        }
    }

    /// <summary>
    /// Only raises the hide event; closing or scaling out the dialog is left to its subscribers.
    /// </summary>
    public void HideDialog()
    {
        NotifyInventoryDialogHideEvent();
    }

    private void NotifyInventoryDialogPurchaseEvent()
    {
        if(OnInventoryDialogPurchaseEvent != null)
        {
            OnInventoryDialogPurchaseEvent();
        }
    }

    private void NotifyInventoryDialogHideEvent()
    {
        if(OnInventoryDialogHideEvent != null)
        {
            OnInventoryDialogHideEvent();
        }
    }

    public IEnumerator GetScaleInAnimation()
    {
        return ScaleAnimationRoutine(1);
    }

    public IEnumerator GetScaleOutAnimation()
    {
        return ScaleAnimationRoutine(-1);
    }

    /// <summary>
    /// A positive direction scales the dialog in and then the purchase button. Zero or a negative
    /// value scales out the active buttons one after another before the dialog itself.
    /// </summary>
    private IEnumerator ScaleAnimationRoutine(int direction)
    {
        IsAnimating = true;
        //scale in the dialog
        if (direction > 0)
        {
            yield return GetComponent<ScaleAnimationEffect>().GetScaleInAnimation();
            //if we don't have the item, show the purchase button
            if (!GameManager.Instance.PlayerHasContentItem(_info.itemType, _info.id) && _info.rarity != Rarity.Achievement)
            {
                // Shown for every unowned item except Achievement ones, which includes IAP items.
                yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleInAnimation());
            }
        }
        else//scale out the dialog
        {
            // Only buttons currently active are scaled out, and each finishes before the dialog
            // starts shrinking.
            if (confirmButton.gameObject.activeInHierarchy)
            {
                yield return StartCoroutine(confirmButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation());
            }
            if (purchaseButton.gameObject.activeInHierarchy)
            {
                yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation());
            }
            yield return GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation();
        }
        IsAnimating = false;
    }

    /// <summary>
    /// Runs after the GameManager has recorded the purchase. Each step waits for the previous one
    /// to finish.
    /// </summary>
    private IEnumerator PurchaseAnimation()
    {
        IsAnimating = true;
        AudioManager.Instance.FXPlayOneShot("Item unlocked");
        //scale out the purchase button
        yield return StartCoroutine(purchaseButton.GetComponent<ScaleAnimationEffect>().GetScaleOutAnimation());
        //animate the thumb image
        yield return StartCoroutine(itemThumb.GetThumbAnimation());
        //replace the description text
        string replacementString = string.Empty;
        // Picks the localized noun for the item type, and unrecognized types fall back to the
        // literal Default. For example, a Helmet gives new_x formatted with the localized helmet
        // string.
        switch(_info.itemType)
        {
            case Utils.ItemType.Car:
                replacementString = LocalizationManager.Instance.GetString("vehicle");
                break;
            case Utils.ItemType.Helmet:
                replacementString = LocalizationManager.Instance.GetString("helmet");
                break;
            case Utils.ItemType.Level:
                replacementString = LocalizationManager.Instance.GetString("arena");
                break;
            default:
                replacementString = "Default";
                break;
        }

        descriptionText.text = LocalizationManager.Instance.GetFormattedString("new_x", replacementString);
        //scale in the confirm button
        yield return StartCoroutine(confirmButton.GetComponent<ScaleAnimationEffect>().GetScaleInAnimation());
        IsAnimating = false;
    }
}
