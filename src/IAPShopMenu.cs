/*
 * Builds the purchase shop as a horizontal row of cards each time the menu is enabled, and
 * destroys the cards when it is disabled. OnEnable creates cards through MakeButton in a fixed
 * order: the ad card, the like card while its reward is unclaimed, the golden helmet card while
 * helmet 999 is not open, and then six coin packs. The pack prefab and any crossed-out amounts
 * depend on which sale is active. The scroll content is then sized from the card count. Each
 * card's click reaches OnButtonClick with its id, which throttles clicks and dispatches purchases,
 * ads, a popup or the like reward.
 */
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IAPShopMenu : MenuScreenBase
{
    /// <summary>
    /// Parent of the cards. Its HorizontalLayoutGroup positions them, and its parent holds the
    /// ScrollRect.
    /// </summary>
    public RectTransform scrollViewContent;
    public GameObject IapCardPrefab;
    public GameObject IapCardPrefabChristmas;
    public GameObject IapCardPrefabGrandPrix;
    /// <summary>
    /// Set to the like card when one is built, so that LikeOnFBClicked can hide it after granting
    /// the reward.
    /// </summary>
    public GameObject FacebookButton;
    /// <summary>
    /// Set to the golden helmet card when one is built, so the popup can hide it once helmet 999 is
    /// open.
    /// </summary>
    public GameObject GoldenHelmetButton;

    /// <summary>
    /// Time of the last accepted click. A new click must come more than _buttonCooldown seconds (1)
    /// after it.
    /// </summary>
    private float _lastButtonClickTime = 0f;
    private float _buttonCooldown = 1f;

    /// <summary>
    /// Counts the cards created since the last OnEnable. MakeButton increments it, and the width
    /// calculation reads it.
    /// </summary>
    private int buttonCount = 0;
    /// <summary>
    /// The number of cards created before the festive packs. It is recorded when a sale branch runs
    /// and read by DidEnterMenu to pick a scroll target.
    /// </summary>
    private int btnCountBeforeFestiveButtons = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Menu", "Enter", "IAPShop" });

        // Reset here because OnDisable destroys the cards, and this count must match the cards now
        // being built.
        buttonCount = 0; // Reset every time
        GameManager gameManager = GameManager.Instance;
        bool hasInternet = gameManager.HasInternetConnection();
        Debug.Log("Has internet? : " + hasInternet);

        // The ad card is clickable only when a rewarded video is ready and there is a connection;
        // otherwise it is shown disabled. Its amount shows 50 times the reward multiplier.
        bool rewardedVideoAvailable = Supersonic.Agent.isRewardedVideoAvailable() && hasInternet;
        // Watch ad.
        MakeButton(rewardedVideoAvailable, 8, (50 * gameManager.GetRewardMultiplier()).ToString(), LocalizationManager.Instance.GetString("watch_ad"), AssetManager.Instance.GetSprite("watch_ad"), IapCardPrefab, true);

        // Facebook like.
        if (!gameManager.PlayerData.fbLikeRewardReclaimed) {
            // The like card is disabled when there is no connection.
            FacebookButton = MakeButton(hasInternet, 7, Utils.GlobalConstants.FBLikeRewardAmount.ToString(), LocalizationManager.Instance.GetString("like"), AssetManager.Instance.GetSprite("like_us_fb"), IapCardPrefab, true);
        }

        // Golden helmet.
        bool IAPReady = gameManager.IAPManager.IsInitialized();
        // Skipped when helmet 999 is already among the open helmets. The card shows the item name
        // and price, with no coin icon, at scale 4.
        if (!gameManager.PlayerData.openHelmetIds.Contains(999)) {
            GoldenHelmetButton = MakeButton(IAPReady, 10, LocalizationManager.Instance.GetString(StaticDataObjects.GetLocalizationKeyForItem(Utils.ItemType.Helmet, 999)), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet"), AssetManager.Instance.GetSprite("helmet999Blue"), IapCardPrefab, false, new Vector2(4f, 4f));
        }

        Debug.Log("checking time");
        Debug.Break();

        // Only one of the three pack sets is built: the holiday sale set first, then the grand
        // prix set, otherwise the normal packs.
        if (DriveAheadStoreAssets.IsChristmasHolidaySaleActive(default(System.DateTime))) {
            // Taken before the packs are added, so it counts only the ad, like and helmet cards
            // placed ahead of them.
            btnCountBeforeFestiveButtons = buttonCount;

            // Festive cards show the default amount and pass the current amount as the special
            // amount. IAPCard displays it beside a struck-through default.
            MakeButton(IAPReady, 1, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_warm_up_pack"), AssetManager.Instance.GetSprite("prize_1"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK));
            MakeButton(IAPReady, 2, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_jump_start_pack"), AssetManager.Instance.GetSprite("prize_2"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK));
            MakeButton(IAPReady, 3, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_flying_start_pack"), AssetManager.Instance.GetSprite("prize_3"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK));
            MakeButton(IAPReady, 4, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_super_special_pack"), AssetManager.Instance.GetSprite("prize_4"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK));
            MakeButton(IAPReady, 5, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_nitrous_pack"), AssetManager.Instance.GetSprite("prize_iap_4"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK));
            MakeButton(IAPReady, 6, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_turbocharger_pack"), AssetManager.Instance.GetSprite("prize_6"), IapCardPrefabChristmas, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK));
        } else if (DriveAheadStoreAssets.IsGrandPrixSaleActive(default(System.DateTime))) {
            Debug.Log("grand prix sheeeeeeiiiiiiiiiiiiiiit");
            Debug.Break();
            btnCountBeforeFestiveButtons = buttonCount;

            // The same six packs and ids as the holiday branch, built with the grand prix prefab.
            MakeButton(IAPReady, 1, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_warm_up_pack"), AssetManager.Instance.GetSprite("prize_1"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK));
            MakeButton(IAPReady, 2, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_jump_start_pack"), AssetManager.Instance.GetSprite("prize_2"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK));
            MakeButton(IAPReady, 3, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_flying_start_pack"), AssetManager.Instance.GetSprite("prize_3"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK));
            MakeButton(IAPReady, 4, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_super_special_pack"), AssetManager.Instance.GetSprite("prize_4"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK));
            MakeButton(IAPReady, 5, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_nitrous_pack"), AssetManager.Instance.GetSprite("prize_iap_4"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK));
            MakeButton(IAPReady, 6, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_turbocharger_pack"), AssetManager.Instance.GetSprite("prize_6"), IapCardPrefabGrandPrix, true, default(Vector2), DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK));
        } else {
            // Normal IAPs.
            Debug.Log("using normal iaps");
            Debug.Break();

            // Normal packs pass no special amount, so no strike line appears.
            MakeButton(IAPReady, 1, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_warm_up_pack"), AssetManager.Instance.GetSprite("prize_1"), IapCardPrefab, true);
            MakeButton(IAPReady, 2, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_jump_start_pack"), AssetManager.Instance.GetSprite("prize_2"), IapCardPrefab, true);
            MakeButton(IAPReady, 3, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_flying_start_pack"), AssetManager.Instance.GetSprite("prize_3"), IapCardPrefab, true);
            MakeButton(IAPReady, 4, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_super_special_pack"), AssetManager.Instance.GetSprite("prize_4"), IapCardPrefab, true);
            MakeButton(IAPReady, 5, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_nitrous_pack"), AssetManager.Instance.GetSprite("prize_iap_4"), IapCardPrefab, true);
            MakeButton(IAPReady, 6, DriveAheadStoreAssets.GetDefaultCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK).ToString(), DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_turbocharger_pack"), AssetManager.Instance.GetSprite("prize_6"), IapCardPrefab, true);
        }

        // Worked example: left and right padding of 10, spacing of 20 and 8 cards give 20 + 20 * 7
        // = 160.
        float horizontalPadding = scrollViewContent.GetComponent<HorizontalLayoutGroup>().padding.left +
                                  scrollViewContent.GetComponent<HorizontalLayoutGroup>().padding.right +
                                  scrollViewContent.GetComponent<HorizontalLayoutGroup>().spacing * (buttonCount - 1);
        // Every card is taken to be as wide as IapCardPrefab. With cards 150 wide, the example
        // gives 8 * 150 + 160 = 1360.
        float scrollWindowWidth = buttonCount * IapCardPrefab.GetComponent<RectTransform>().sizeDelta.x + horizontalPadding;
        var rectTransform = scrollViewContent.GetComponent<RectTransform>();
        // The height is fixed at 195 whichever prefab was used.
        rectTransform.sizeDelta = new Vector2(scrollWindowWidth, 195);
        rectTransform.localScale = new Vector3(1.1f, 1.1f, 1f);

        // The view starts at the left edge on every enable.
        scrollViewContent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Removes every card so the next OnEnable builds a fresh set with current availability and
    /// prices.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        // Children are copied first so that destroying them does not disturb the indexing loop.
        Transform[] children = new Transform[scrollViewContent.childCount];
        for (int i = 0; i < scrollViewContent.childCount; i++) {
            children[i] = scrollViewContent.GetChild(i);
        }

        for (int i = 0; i < children.Length; i++) {
            Destroy(children[i].gameObject);
        }
    }

    public void WatchAddClicked()
    {
        // Looks up the helper by tag on each click and asks it for a coin-reward video of 50,
        // labelled with this menu.
        GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>().ShowRewardedVideo(Utils.AdRewardType.Coins, "IAP Menu", 50, 0);
    }

    public void LikeOnFBClicked()
    {
        // Opens the page in the installed app when its package is present, otherwise in the
        // browser. This happens even when the reward was already claimed.
        if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana")) {
            Application.OpenURL("fb://profile/000000000000000");
        } else {
            Application.OpenURL("http://www.facebook.com/ExamplePage");
        }

        GameManager gameManager = GameManager.Instance;

        // The reward is granted at most once, guarded by the saved flag.
        if (gameManager.PlayerData.fbLikeRewardReclaimed) {
            return;
        }

        // The flag, the coins and the save happen together, so the claim persists and the guard
        // above blocks a second grant.
        gameManager.PlayerData.fbLikeRewardReclaimed = true;
        gameManager.PlayerData.coins += Utils.GlobalConstants.FBLikeRewardAmount;
        gameManager.SaveGame();
        gameManager.PlayFlyingCoins(Utils.GlobalConstants.FBLikeRewardAmount, true);

        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Social", "LikeOnFacebookClicked" });
        AnalyticsController.GameAnalyticsCurrencyEvent(GAResourceFlowType.Source, Utils.GlobalConstants.FBLikeRewardAmount, Utils.CurrencyType.Coins, "FB_Like", Utils.AnalyticsItemType.Reward);

        // Hides the card so the like cannot be triggered again from this screen.
        FacebookButton.SetActive(false);
        // An attribution event with a nominal revenue, sent once per claimed reward.
        var properties = new System.Collections.Generic.Dictionary<string, string>(){
            {"af_currency","USD"},
            {"af_revenue","0.01"},
            {"af_quantity","1"},
            {"af_content_type", "facebook_like"}
        };
        AppsFlyer.trackRichEvent("af_facebook_like", properties);
        Debug.Log("Facebook like complete.");
    }

    /// <summary>
    /// Target of every card's click listener. The id selects the action.
    /// </summary>
    public void OnButtonClick(int buttonID)
    {
        float clickTime = Time.time;

        // Clicks within one second of the last accepted click are dropped and do not move the
        // timer. For example, a click at 10.0 is accepted, one at 10.5 is ignored and one at 11.2
        // is accepted. A gap of exactly 1 is also dropped.
        if (clickTime - _lastButtonClickTime > _buttonCooldown) {
            Debug.Log("Clicked " + buttonID);
            _lastButtonClickTime = clickTime;

            // Ids 1 to 6 are the coin packs, 7 the like, 8 the ad, 9 the sale pack, 10 the golden
            // helmet and 11 the offer wall. Any other id only logs and updates the timer.
            switch (buttonID) {
                // Each pack case logs the click with the pack's current coin amount, then calls
                // IAPManager.BuyItem with the pack's item id.
                case 1:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.WARM_UP_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.WARM_UP_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.WARM_UP_PACK.ItemId);
                    break;
                case 2:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.JUMP_START_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.JUMP_START_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.JUMP_START_PACK.ItemId);
                    break;
                case 3:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.FLYING_START_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.FLYING_START_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.FLYING_START_PACK.ItemId);
                    break;
                case 4:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.SUPER_SPECIAL_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.SUPER_SPECIAL_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUPER_SPECIAL_PACK.ItemId);
                    break;
                case 5:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.NITROUS_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.NITROUS_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.NITROUS_PACK.ItemId);
                    break;
                case 6:
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.TURBOCHARGER_PACK.Name
                    }, DriveAheadStoreAssets.GetCurrentCoinAmoutForPack(DriveAheadStoreAssets.TURBOCHARGER_PACK));
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.TURBOCHARGER_PACK.ItemId);
                    break;
                // Logs the pack's fixed CurrencyAmount rather than a current amount.
                case 9: // Super special sale.
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                        "Purchase",
                        "Buy Button Clicked",
                        DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.Name
                    }, DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.CurrencyAmount);
                    GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.SUPER_SPECIAL_SALE_PACK.ItemId);
                    break;
                case 10: // Golden helmet.
                {
                    // The golden helmet card opens a popup instead of buying directly.
                    Popup goldenHelmetPopup = MenuHandlerScript.GetPopup(Utils.Popups.Iap);
                    // Yes records a dismissal, hides the helmet card if helmet 999 is now open,
                    // and closes the popup.
                    Popup.BtnDelegate yesAction = delegate
                    {
                        AnalyticsController.GameAnalyticsDesignEvent(new string[] {"Golden Helmet Popup", "Dismissed"});
                        if (GameManager.Instance.PlayerData.openHelmetIds.Contains(999)) {
                            GoldenHelmetButton.SetActive(false);
                        }
                        goldenHelmetPopup.Hide();
                    };
                    // No logs the click and starts the helmet purchase. It does not close the
                    // popup itself.
                    Popup.BtnDelegate noAction = delegate
                    {
                        AnalyticsController.GameAnalyticsDesignEvent(new string[] {"Golden Helmet Popup", "Buy Button Clicked", DriveAheadStoreAssets.GOLDEN_HELMET.Name});
                        GameManager.Instance.IAPManager.BuyItem(DriveAheadStoreAssets.GOLDEN_HELMET.ItemId);
                    };

                    var helmetPicScale = new Vector2(4f, 4f);
                    string marketPriceText = DriveAheadStoreAssets.GetMarketPriceAndCurrencyForItem("sku_golden_helmet");
                    // Passes the localized helmet name, its description, the price text, the
                    // helmet sprite at scale 4 and both delegates.
                    goldenHelmetPopup.Init(LocalizationManager.Instance.GetString(StaticDataObjects.GetLocalizationKeyForItem(Utils.ItemType.Helmet, 999)),
                        LocalizationManager.Instance.GetString("golden_helmet_description"), marketPriceText, string.Empty, string.Empty, AssetManager.Instance.GetSprite("helmet999Blue"), helmetPicScale, yesAction, noAction, -1f);

                    AnalyticsController.GameAnalyticsDesignEvent(new string[] {"Golden Helmet Popup", "Shown"});
                    MenuHandlerScript.ShowPopup(goldenHelmetPopup, false);
                    break;
                }
                case 11:
                    GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>().ShowOfferWall();
                    break;
                case 7:
                    LikeOnFBClicked();
                    break;
                case 8:
                    WatchAddClicked();
                    break;
            }
        }
    }

    /// <summary>
    /// Instantiates a card from buttonPrefab, fills it, wires its click to OnButtonClick and
    /// appends it to scrollViewContent.
    /// </summary>
    GameObject MakeButton(bool interactable, int buttonID, string description, string btnText, Sprite iapPicture,
                          GameObject buttonPrefab, bool showCoin, Vector2 iapPictureScale = default(Vector2),
                          int specialCoinAmount = -1)
    {
        // A zero scale means none was given and becomes 1.3, so a real scale of (0,0) cannot be
        // requested.
        if (iapPictureScale.Equals(default(Vector2))) {
            iapPictureScale = new Vector2(1.3f, 1.3f);
        }
        GameObject cardGameObject = Instantiate(buttonPrefab);
        IAPCard card = cardGameObject.GetComponent<IAPCard>();

        // A disabled card also has its button image tinted white.
        if (!interactable) {
            card.GetButton().interactable = false;
            card.GetButton().GetComponent<Image>().color = Color.white;
        }

        card.SetCoinAmount(description, showCoin);
        // The delegate captures this call's buttonID, so each card reports its own id.
        card.GetButton().onClick.AddListener(delegate
            {
                OnButtonClick(buttonID);
            });
        card.SetButtonText(btnText);
        card.SetPicture(iapPicture, iapPictureScale);
        card.ToggleCoinImage(showCoin);

        // -1 is the default and means no special amount. Any other value, including 0, is passed
        // on to the card.
        if (specialCoinAmount != -1) {
            card.SetSpecialCoinAmount(specialCoinAmount);
        }

        // Passing false for worldPositionStays keeps the prefab's local layout values under the
        // layout group.
        cardGameObject.GetComponent<RectTransform>().SetParent(scrollViewContent, false);
        // Counted only after the card is parented, so an exception above leaves the count
        // unchanged.
        buttonCount++; // Increment at last.

        return cardGameObject;
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        // Only the holiday sale scrolls automatically.
        if (DriveAheadStoreAssets.IsChristmasHolidaySaleActive(default(System.DateTime))) {
            // The target is (cards before packs - 1) * 0.15, so with three earlier cards the view
            // scrolls to 0.3.
            StartCoroutine(ScrollToRelativePos((btnCountBeforeFestiveButtons - 1) * 0.15f));
        }
    }

    /// <summary>
    /// Moves the scroll view by 0.015 per frame toward pos. It stops once pos is reached or passed,
    /// or when something else moves the view.
    /// </summary>
    IEnumerator ScrollToRelativePos(float pos)
    {
        // Targets outside 0..1 do nothing. With no cards before the packs the target is -0.15, and
        // the routine exits here.
        if (pos < 0 || pos > 1) {
            yield break;
        }

        yield return null;

        ScrollRect scroller = scrollViewContent.parent.GetComponent<ScrollRect>();
        float step = 0.015f;

        // Steps backwards when the view starts to the right of the target.
        if (scroller.horizontalNormalizedPosition > pos) {
            step = -0.015f;
        }

        // -1 marks the first pass. After that it holds the position this loop last set.
        float previousPos = -1;

        while (true) {
            // A position different from the one last set means something such as a user drag moved
            // the view, so the animation stops.
            if (previousPos != -1 && previousPos != scroller.horizontalNormalizedPosition) {
                yield break;
            }

            scroller.horizontalNormalizedPosition += step;
            previousPos = scroller.horizontalNormalizedPosition;

            // Going from 0 toward 0.3, this ends after about 20 steps.
            if (step > 0 && scroller.horizontalNormalizedPosition >= pos) {
                yield break;
            } else if (step < 0 && scroller.horizontalNormalizedPosition <= pos) {
                yield break;
            }

            yield return null;
        }
    }
}
