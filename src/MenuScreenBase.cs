/*
 * Base behaviour for a menu screen: it plays Show and Hide animator triggers, sends screen changes
 * to the MenuHandler found among its parents, and on entering a screen shows popups. These popups
 * cover newly unlocked items, pending achievements, daily challenges and gifts, plus a one-time
 * rate prompt. Show activates the object and starts the animation; InTransitionFinished reports to
 * the handler and then calls DidEnterMenu; OutTransitionFinished reports and deactivates the
 * object. Every popup is fetched from and shown through the handler. Subclasses override the
 * virtual hooks and call the base versions, since Awake caches the components and GameManager that
 * the rest relies on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]

public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    /// <summary>
    /// Selected through the EventSystem on the first Update after each enable, so keyboard or
    /// controller navigation starts on it.
    /// </summary>
    public GameObject firstSelectedButton;
    
    private MenuHandler _menuHandlerScript;
    /// <summary>
    /// Looks up the MenuHandler in the parents on first read, so code running before Start still
    /// finds it; Start assigns it again and logs an error if none exists.
    /// </summary>
    public MenuHandler MenuHandlerScript
    {
        get
        {
            if (_menuHandlerScript == null)
            {
                _menuHandlerScript = GetComponentInParent<MenuHandler>();
            }

            return _menuHandlerScript;
        }

        private set
        {
            _menuHandlerScript = value;
        }
    }

    public delegate void EnteredMenuEventHandler();

    /// <summary>
    /// Static, so it is shared by every screen: subscribers are notified on each DidEnterMenu of
    /// any screen.
    /// </summary>
    public static event EnteredMenuEventHandler EnteredMenu;
    
    protected RectTransform _rectTransform;
    protected Animator _animator;
	protected CanvasGroup _canvasGroup;

    protected GameManager _gman;

    // fast@first frame în care revine meniul
    private bool _firstFrame;

	/// <summary>
	/// Caches the Animator, RectTransform and CanvasGroup and the GameManager singleton;
	/// RequireComponent guarantees the Animator and CanvasGroup, and overrides must call base or
	/// these fields stay null.
	/// </summary>
	protected virtual void Awake() 
    {
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();
		_canvasGroup = GetComponent<CanvasGroup>();
        _gman = SingletonBase<GameManager>.Instance;
    }
    
    protected virtual void Start () 
    {
        // Every screen's Start puts the match settings back into demo mode;
        // MissionMenu.PlaySelectedMission turns it off before loading a match.
        _gman.matchSettings.demoMode = true;
        MenuHandlerScript = GetComponentInParent<MenuHandler>();

        if (MenuHandlerScript == null)
        {
            Debug.LogError("MenuHandler was not found. There has to be a MenuHandler component in the Canvas");
        }
	}

    /// <summary>
    /// Re-arms the one-shot first-frame selection and subscribes to purchase notifications;
    /// OnDisable removes the handler, so only enabled screens show the purchase popup.
    /// </summary>
    protected virtual void OnEnable()
    {
        _firstFrame = true;
        AnalyticsController.IapBought += ShowIapBoughtPopup;
    }

    protected virtual void OnDisable()
    {
        AnalyticsController.IapBought -= ShowIapBoughtPopup;
    }

    /// <summary>
    /// Runs OnFirstFrame once per activation, on the first Update after OnEnable, then clears the
    /// flag; an override of Update that skips base loses the initial selection.
    /// </summary>
    protected virtual void Update ()
    {
        if (_firstFrame)
        {
            OnFirstFrame();
            _firstFrame = false;
        }
	}

    protected virtual void OnAppleTVBackButtonClick()
    {
        TransitionToPreviousScreen();
    }

    protected virtual void OnFirstFrame()
    {
        EventSystem.current.SetSelectedGameObject(firstSelectedButton);
    }

	public virtual void Show()
    {
        // Activated before the trigger so the Animator, which does not run on an inactive object,
        // can play the Show state.
        gameObject.SetActive(true);
        _animator.SetTrigger("Show");
    }

    public virtual void Hide()
    {
        // Only triggers the animation; the object is deactivated later, in OutTransitionFinished.
        _animator.SetTrigger("Hide");
    }

    public virtual void TransitionToNextScreen(Utils.Menus toMenu)
    {
        MenuHandlerScript.TransitionToNextScreen(toMenu);
    }

    public virtual void TransitionToPreviousScreen()
    {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    /// <summary>
    /// Reports the finished incoming transition to the handler first, then runs DidEnterMenu, so
    /// entry popups and the save happen once the screen is in place.
    /// </summary>
    protected virtual void InTransitionFinished()
    {
        MenuHandlerScript.ToTransitionFinished();
        DidEnterMenu();
    }
 
    /// <summary>
    /// Notifies the handler and then deactivates the object, which makes OnDisable unsubscribe from
    /// purchase events.
    /// </summary>
    public virtual void OutTransitionFinished()
    {
        MenuHandlerScript.FromTransitionFinished();
        gameObject.SetActive(false);
    }

    public virtual void WillEnterMenu()
    {
        
    }

    /// <summary>
    /// Order matters: the EnteredMenu event fires first, then unlock popups for cars, helmets and
    /// levels, then the queued pending popups, then the rate prompt; SaveGame comes last so the
    /// cleared queue and rate flags are persisted.
    /// </summary>
    public virtual void DidEnterMenu()
    {
        if (EnteredMenu != null)
        {
            EnteredMenu();
        }

        // UnlockItems returns the conditions newly met for that item type; each one becomes its
        // own popup, and an empty list shows none.
        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(Utils.ItemType.Car));
        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(Utils.ItemType.Helmet));
        ShowRewardPopupsFromUnlockConditions(_gman.UnlockItems(Utils.ItemType.Level));

        // The queue holds mixed types, so each entry is dispatched on its runtime type; entries of
        // any other type show nothing but are still removed by the Clear below.
        foreach (var achievementItem in _gman.PlayerData.pendingAchievementPopups) 
        {
            if (achievementItem is StaticDataObjects.AchievementItem) 
            {
                var item = (StaticDataObjects.AchievementItem)achievementItem;
                var condition = StaticDataObjects.GetAchievementConditionForItem(
                    item.type, 
                    item.id
                );
                ShowRewardPopup(item.type, item.id, condition.GetLocalizedDescription());
            }
            else if (achievementItem is Serializer.DailyChallenge) 
            {
                var challenge = (Serializer.DailyChallenge)achievementItem;
                ShowDailyChallengeRewardPopup(challenge);
            }
            else if (achievementItem is Serializer.GiftItem)
            {
                var item = (Serializer.GiftItem)achievementItem;
                ShowGiftPopup(item);
            }
        }
        
        // Cleared after the loop so each pending popup is shown once; without this they would
        // reappear on every menu entry.
        _gman.PlayerData.pendingAchievementPopups.Clear();

        // The prompt is shown once: the request flag is cleared and rateUsPopupShown is set, both
        // saved by SaveGame below.
        if (_gman.showRateUsPopup)
        {
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.RateUs);
            
            // The first button opens the store page, logs a click event and closes the popup; the
            // second only closes it.
            Popup.BtnDelegate btn1del = () =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game&hl=en");
                AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Rate Us popup", "Clicked" }, 1f);
                popup.Hide();
            };
            Popup.BtnDelegate btn2del = () => 
            {
                popup.Hide();
            };

            string mainText =
                SingletonBase<LocalizationManager>.Instance.GetString("rate_the_game");
            string buttonYes =
                SingletonBase<LocalizationManager>.Instance.GetString("sure");
            string buttonNo =
                SingletonBase<LocalizationManager>.Instance.GetString("no_thanks");
            popup.Init(string.Empty, mainText, buttonYes, buttonNo, string.Empty, 
                null,  new Vector2(), btn1del, btn2del);

			MenuHandlerScript.ShowPopup(popup, false);
        
            _gman.showRateUsPopup = false;
            _gman.PlayerData.rateUsPopupShown = true;
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Rate Us popup", "Shown" }, 1f);
        }

        _gman.SaveGame();
        _gman.randomMirrorMatchesOn = false;

    }

    public virtual void DidExitMenu()
    {
        
    }

    /// <summary>
    /// Line breaks in each description are replaced with spaces before the popup gets it; the Count
    /// check only skips the loop when the list is empty.
    /// </summary>
    private void ShowRewardPopupsFromUnlockConditions(
        List<StaticDataObjects.AchievementCondition> unlockedConditions)
    {
        if (unlockedConditions.Count > 0) 
        {
            foreach (var condition in unlockedConditions) 
            {
                var description = condition.GetLocalizedDescription();
                description = description.Replace("\n", " ");
                ShowRewardPopup(condition.itemTypeToBeUnlocked, 
                    condition.itemToBeUnlockedID, 
                    description);
            }
        }
    }

    /// <summary>
    /// Builds a single-button popup for an unlocked item; the item type picks the thumbnail
    /// category and the image scale.
    /// </summary>
    private void ShowRewardPopup(Utils.ItemType itemType, int id, string description)
    {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.ItemUnlockedPopup);

        Popup.BtnDelegate btn1del = () =>
        {
            popup.Hide();
        };

        var prizeType = CasinoMenu.Prize.Car;
        var localizationKey = 
            StaticDataObjects.GetLocalizationKeyForItem(itemType, id);
        // Scale 1.5 serves cars and any type not matched below, which also keep the Car thumbnail
        // category; levels use 1 and helmets 3.
        var imageSize = new Vector2(1.5f, 1.5f);
        
        if (itemType == Utils.ItemType.Car)
        {
            prizeType = CasinoMenu.Prize.Car;
        }
        else if (itemType == Utils.ItemType.Level)
        {
            prizeType = CasinoMenu.Prize.Level;
            imageSize = Vector2.one;
        }
        else if (itemType == Utils.ItemType.Helmet)
        {
            prizeType = CasinoMenu.Prize.Helmet;
            imageSize = new Vector2(3.0f, 3.0f);
        }
        
        Sprite photo = CasinoMenu.GetThumbSprite(prizeType, id);

        popup.Init(
            SingletonBase<LocalizationManager>.Instance.GetString("you_got"), 
            SingletonBase<LocalizationManager>.Instance.GetString(localizationKey), 
            description, 
            string.Empty, 
            string.Empty,
            imageSize: imageSize,
			image: photo,
			btn1: btn1del
        );

        MenuHandlerScript.ShowPopup(popup, false);
    }

    /// <summary>
    /// Offers two ways to collect a completed daily challenge. Example: with a coin reward of 50
    /// and a multiplier of 2, the first button reads 100 and the second 200.
    /// </summary>
    private void ShowDailyChallengeRewardPopup(Serializer.DailyChallenge challenge)
    {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.DailyChallengeReward);
        var loc = SingletonBase<LocalizationManager>.Instance;
        GameManager gman = SingletonBase<GameManager>.Instance;

        // First button: grants the challenge rewards through GiveRewards, logs a normal-reward
        // event and plays the flying-coin effect for the multiplied coin amount.
        Popup.BtnDelegate btn1del = () =>
        {
            gman.GiveRewards(challenge.rewards, true);

            AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                "Daily Challenge",
                "Reward collected",
                "Double reward - false"}, 1f);

            int rewardCoins =
                challenge.CoinRewardAmount() *
                gman.GetRewardMultiplier();
            gman.PlayFlyingCoins(rewardCoins, true);
            popup.Hide();
        };

        // Second button: adds the multiplied coins to the player and saves right away, logs
        // currency and design events, then starts a rewarded video with the base amount and its
        // double.
        Popup.BtnDelegate btn2del = () =>
        {
            gman.PlayerData.coins += challenge.CoinRewardAmount() * gman.GetRewardMultiplier();
            AnalyticsController.GameAnalyticsCurrencyEvent(
                GameAnalyticsSDK.GAResourceFlowType.Source,
                challenge.CoinRewardAmount() * gman.GetRewardMultiplier(), Utils.CurrencyType.Coins,
                "DailyChallenge", Utils.AnalyticsItemType.Reward);
            gman.SaveGame();

            AnalyticsController.GameAnalyticsDesignEvent(new string[] {
                "Daily Challenge",
                "Reward collected",
                "Double reward - true"}, 1f);

            // SUPERSONIC
            SuperSonicHelper helper = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>();
            helper.ShowRewardedVideo(Utils.AdRewardType.Coins,"DoubleDailyChallengeReward", challenge.CoinRewardAmount(), challenge.CoinRewardAmount() * 2);

            popup.Hide();
        };

        // Uses the formatted localized string when replacement values are present, otherwise the
        // plain string for the key.
        string description =
            challenge.descriptionReplaceStrings != null
                ? loc.GetFormattedString(challenge.descriptionKey,
                    challenge.descriptionReplaceStrings)
                : loc.GetString(challenge.descriptionKey);

		string btn1String = (challenge.CoinRewardAmount() * gman.GetRewardMultiplier()).ToString();
		string btn2String = (challenge.CoinRewardAmount() * gman.GetRewardMultiplier() * 2).ToString();
        
		popup.Init(loc.GetString("daily_challenge_complete"), description,
			btn1String, btn2String, string.Empty, null,
			new Vector2(), btn1del, btn2del);

		// With no rewarded video ready, the doubling option and its image are hidden and the
		// remaining button and image are moved to x = 0 to center them, keeping their y.
		if (!Supersonic.Agent.isRewardedVideoAvailable())
		{
			popup.button2Obj.SetActive(false);
			popup.image2Obj.SetActive(false);

			var button1RectTransform = popup.button1Obj.GetComponent<RectTransform>();
			button1RectTransform.anchoredPosition =
				new Vector2(0.0f, button1RectTransform.anchoredPosition.y);
			var imageRecTransform = popup.imageObj.GetComponent<RectTransform>();
			imageRecTransform.anchoredPosition =
				new Vector2(0.0f, imageRecTransform.anchoredPosition.y);
		}

        MenuHandlerScript.ShowPopup(popup, false);
    }

    /// <summary>
    /// Picks the image by purchased coin amount: 0 or less shows the helmet sprite at scale 6, 1 to
    /// 999 the second prize sprite, 1000 to 9999 the third, and 10000 or more keeps the fourth; all
    /// prize sprites use scale 2. Example: 5000 coins gives the third sprite at scale 2.
    /// </summary>
    private void ShowIapBoughtPopup(string name, int coinAmount)
    {
        var popup = MenuHandlerScript.GetPopup(Utils.Popups.TextWithCoinShowerPopup);
        string fileName = "prize_iap_4";
        float size = 2.0f;

        if (coinAmount <= 0)
        {
            fileName = "helmet999Blue";
            size = 6;
        } 
        else if (coinAmount < 1000 && coinAmount > 0)
        {
            fileName = "prize_iap_2";
        }
        else if (coinAmount < 10000 && coinAmount >= 1000)
        {
            fileName = "prize_iap_3";
        }

        var imageSprite = SingletonBase<AssetManager>.Instance.GetSprite(fileName);
        popup.Init(name, string.Empty, string.Empty, string.Empty, 
            string.Empty, image: imageSprite, imageSize: new Vector2(size, size));
        // Passes true as the second argument, unlike the other popups in this class, which pass
        // false.
        MenuHandlerScript.ShowPopup(popup, true);

    }

    /// <summary>
    /// Fills the name and image from the car or level the gift refers to; for other reward types
    /// both stay null and the popup is shown without them.
    /// </summary>
    private void ShowGiftPopup(Serializer.GiftItem item)
    {
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Gift);
		Sprite itemPhoto = null;
        string itemName = null;

        if (item.type == 
            Serializer.Mission.RewardType.Car)
        {
            var car = SingletonBase<GameManager>.Instance.GetCar(item.value);
			string spriteKey = car.nameKey;
            // Car sprites are looked up by the car's name key plus a fixed suffix; level sprites
            // by "level" plus the level id.
            itemPhoto = SingletonBase<AssetManager>.Instance.GetSprite(spriteKey + "_blue_built");
            itemName = SingletonBase<LocalizationManager>.Instance.GetString(car.localizationKey);
        }
        else if (item.type ==
            Serializer.Mission.RewardType.Level)
        {
            var arena = SingletonBase<GameManager>.Instance.GetLevel(item.value);
			var spriteKey = "level" + arena.id;
			itemPhoto = SingletonBase<AssetManager>.Instance.GetSprite(spriteKey);
            itemName = SingletonBase<LocalizationManager>.Instance.GetString(arena.nameKey);
        }
        else if (item.type ==
            Serializer.Mission.RewardType.Helmet)
        {
            Debug.LogError("Helmet gift not implemented in MenuScreenBase.cs");
        }

        Popup.BtnDelegate btn1del = () =>
        {
            popup.Hide();
        };

        popup.Init(SingletonBase<LocalizationManager>.Instance.GetString(item.topic),
            SingletonBase<LocalizationManager>.Instance.GetString(item.description),
            itemName,

            string.Empty, string.Empty,
            itemPhoto, new Vector2(), btn1del, null);

        MenuHandlerScript.ShowPopup(popup, false);
    }
}
