/*
 * Builds and shows one item of a selection scroll list from a name and one or more sprites.
 * CreateScrollViewItem sets the image size, mirrors red-side helmets, blacks out locked items and
 * chooses between a name label and an info button. The info button opens a popup: for a helmet
 * with id 999 it is a purchase popup with a price and a buy button, and for other items it shows
 * an achievement description. When more than one sprite is given, Update cycles through them on an
 * unscaled timer.
 */
using UnityEngine;
using UnityEngine.UI;



public class CarSelectionScrollViewItem : ScrollViewItem
{
    #region gameobject members

    public GameObject nameObj;
	public GameObject infobuttonObj;
	public GameObject imageObj;
	public GameObject questionMark;
	public GameObject trophyImage;
	public GameObject trophyLabel;
    #endregion //gameobject members

    /// <summary>
    /// Seconds between animation frames, counted in unscaled time by Update.
    /// </summary>
    private float _rotateInterval = 0.5f;

    #region hideinspector members

	/// <summary>
	/// Read when the info button is clicked, not when the item is created, so a value set after
	/// CreateScrollViewItem still reaches the popup.
	/// </summary>
	public int objectId;

	public bool isLocked;

	[HideInInspector]
	public string name;

	[HideInInspector]
    public Sprite[] sprites;

    #endregion //hideinspector members

    private Image _image;


    #region private members

    private bool rotate;
    private float _timer;
    private int _frame;

    private Sprite[] rotatingSprites;
    /// <summary>
    /// Looked up from the parents on first use and kept for later popups.
    /// </summary>
    private MenuHandler _menuHandlerScript;
    #endregion // private members


    #region unity methods

    private void Update()
    {
        if (rotate)
        {
            // Unscaled time keeps the frame rate in real time while the game is slowed or paused.
            _timer += Time.unscaledDeltaTime;

            // The timer is reset to zero rather than reduced by the interval. Frames start at
            // index 0, so with three sprites the image shows sprite 0 at 0.5 s (already shown at
            // creation), sprite 1 at 1.0 s and sprite 2 at 1.5 s, then wraps.
            if (_timer >= _rotateInterval)
            {
                _timer = 0;

                _image.rectTransform.sizeDelta = new Vector2(rotatingSprites[_frame].rect.width, rotatingSprites[_frame].rect.height);
                _image.sprite = rotatingSprites[_frame];

                _frame++;
                if (_frame >= rotatingSprites.Length)
                _frame = 0;
            }
        }
    }

    #endregion //unity methods


    #region public methods

    /// <summary>
    /// Must run before Update can animate, since it sets _image and rotatingSprites. The image size
    /// comes from the first sprite, and a locked item is drawn as a black silhouette.
    /// </summary>
    public void CreateScrollViewItem(string name, Sprite[] sprite, bool hasButton, bool hasQuestionMark, bool locked, Utils.ItemType itemType, bool isBlue)
    {
        isLocked = locked;

        if (sprite == null)
        {
            UnityEngine.Debug.LogError("No sprite for: " + name);
        }

        _image = imageObj.GetComponent<Image>();
        _image.rectTransform.sizeDelta = new Vector2(sprite[0].rect.width, sprite[0].rect.height);

        // flip helmet sprites on the red side.
        if (itemType == Utils.ItemType.Helmet && !isBlue)
        {
            // Negating only the x scale mirrors the helmet horizontally and keeps its size, so red
            // helmets face the other way.
            _image.rectTransform.localScale = new Vector2(-_image.rectTransform.localScale.x, _image.rectTransform.localScale.y);
        }

        if (locked == true)
            _image.color = Color.black;

        // Without an info button, the label shows the localized "locked" text for locked items and
        // the name otherwise. With a button, the name is stored but the label is hidden.
        if (!hasButton)
        {
			infobuttonObj.SetActive(false);
			
			if (locked)
			{
				nameObj.GetComponent<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString("locked");
			}
			else
			{
				nameObj.GetComponent<Text>().text = name;
			} 
		}
        else
        {
            nameObj.GetComponent<Text>().text = name;
			nameObj.SetActive(false);

			// The listener captures the name, the item type and the first sprite at creation time.
			infobuttonObj.GetComponent<Button>().onClick.AddListener(()=>
			{
                ShowAchievementItemPopup(name, itemType, objectId, sprite[0]);
            });
		
		}

		if (!hasQuestionMark)
		{
			questionMark.SetActive(false);
		}

		//// set content from args
		SetImageContent(sprite[0]);

		// A single sprite stays static, and two or more start the rotation in Update.
		if(sprite.Length > 1)
		{
			rotatingSprites = sprite;
			rotate = true;
		}
    }

    #endregion

    /// <summary>
    /// Helmet id 999 gets the Iap popup with a store price and a buy button, and both buttons
    /// report analytics. Any other item gets an image popup with the achievement condition text for
    /// its type and objectId.
    /// </summary>
    private void ShowAchievementItemPopup(string title, Utils.ItemType type, int id, Sprite sprite)
    {
        if (_menuHandlerScript == null)
        {
            _menuHandlerScript = GetComponentInParent<MenuHandler>();
        }

        if (type == Utils.ItemType.Helmet && id == 999)
        {
            Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.Iap);

            Popup.BtnDelegate okButton = delegate()
            {
                AnalyticsController.GameAnalyticsDesignEvent(new string[]{ "Golden Helmet Popup", "Dismissed" });
                popup.Hide();
            };

            string itemId = DriveAheadStoreAssets.GOLDEN_HELMET.ItemId;
            string itemName = DriveAheadStoreAssets.GOLDEN_HELMET.Name;
            Popup.BtnDelegate buyButton = delegate()
            {
                AnalyticsController.GameAnalyticsDesignEvent(new string[]{ "Golden Helmet Popup", "Buy Button Clicked", itemName });
                SingletonBase<GameManager>.Instance.IAPManager.BuyItem(itemId);
            };

            Vector2 scaleFactor = new Vector2(4, 4);

            // The price is looked up by a fixed SKU string and not by the itemId used for the
            // purchase.
            string priceString = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem ( "sku_golden_helmet" );

            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title), SingletonBase<LocalizationManager>.Instance.GetString("golden_helmet_description"), priceString, string.Empty, string.Empty, sprite, scaleFactor, okButton, buyButton);
            AnalyticsController.GameAnalyticsDesignEvent(new string[]{ "Golden Helmet Popup", "Shown" });
            _menuHandlerScript.ShowPopup(popup, false);
        }
        else
        {
            Popup popup = _menuHandlerScript.GetPopup(Utils.Popups.ImageWithDescriptionPopup);

            Popup.BtnDelegate okButton = delegate()
            {
                popup.Hide();
            };

            var achCondition = StaticDataObjects.GetAchievementConditionForItem(type, objectId);
            // An item with no achievement condition gets an empty description. Line breaks become
            // spaces so the text runs as one paragraph in the popup.
            string description = achCondition == null ? string.Empty : achCondition.GetLocalizedDescription();
            description = description.Replace("\n", " ");

            // Popup image scale defaults to 1.5, levels use 1 and helmets use 4, the same scale
            // the purchase popup uses.
            Vector2 scaleFactor = new Vector2(1.5f, 1.5f);
            if (type == Utils.ItemType.Level)
                scaleFactor = Vector2.one;
            if (type == Utils.ItemType.Helmet)
                scaleFactor = new Vector2(4, 4);
            
            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(title), description, string.Empty, string.Empty, string.Empty, sprite, scaleFactor, okButton);
            _menuHandlerScript.ShowPopup(popup, false);
        }

    }

    /// <summary>
    /// Setting the preferred size on an optional LayoutElement lets a parent layout group size the
    /// item to the sprite's pixel rectangle and not to a default cell.
    /// </summary>
    private void SetImageContent(Sprite sprite)
    {
        _image.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        _image.sprite = sprite;

        LayoutElement le = GetComponent<LayoutElement>();
        if (le != null)
        {
            le.preferredWidth = sprite.rect.width;
            le.preferredHeight = sprite.rect.height;
        }
    }
    
}
