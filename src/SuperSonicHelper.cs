/*
 * Wraps the Supersonic ads SDK for the game. Start initializes rewarded video and interstitials,
 * OnEnable and OnDisable attach and detach the SDK event handlers, and the public Show methods
 * start ads. State stored when an ad is requested (reward type, coin amounts and source label) is
 * read later by the SDK callbacks, which pay the reward, play flying coins and send analytics.
 * Interstitials follow a ready flag: the ready event sets it, ShowInterstitial clears it, and
 * closing an interstitial loads the next one. Opening a rewarded video or the offerwall mutes
 * sound, subject to the player's settings, and closing it restores sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SuperSonicHelper : SingletonBase<SuperSonicHelper>
{
    private SupersonicEvents _superSonicEvents;
    /// <summary>
    /// Reward type of the last rewarded video requested; RewardPlayer chooses its action from it.
    /// </summary>
    private Utils.AdRewardType _currentAdRewardType;
    private bool _flyingCoinsNeeded;
    /// <summary>
    /// Set only by InterstitialReadyEvent and cleared by ShowInterstitial, so each interstitial
    /// reported ready is shown at most once.
    /// </summary>
    private bool _interstitialReady;
    /// <summary>
    /// Source label of the last rewarded video request; it starts empty, so analytics sent before
    /// the first request get an empty string.
    /// </summary>
    private string _from = string.Empty;
    /// <summary>
    /// Source label of the last interstitial shown, used when a click on it is reported.
    /// </summary>
    private string _interstitialFrom = string.Empty;
    /// <summary>
    /// Language and UTC offset text, captured once in Start and reused by the interstitial
    /// analytics.
    /// </summary>
    private string language;
    private string utcOffset;

    void Start()
    {
        language = SingletonBase<LocalizationManager>.Instance.GetCurrentLanguage().ToString();
        utcOffset = SingletonBase<LocalizationManager>.Instance.GetUtcOffset().ToString();
        _superSonicEvents = GetComponent<SupersonicEvents>();

        // An exception at any step is logged and swallowed, and the init calls after that step are
        // skipped.
        try
        {
            Supersonic.Agent.start();

            // The device identifier serves as the user ID for both ad types.
            string myUserId = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            string appKey = "YOUR_SUPERSONIC_APP_KEY";
            //only for the first init
            SupersonicConfig.Instance.setClientSideCallbacks(true);
            //Init new user
            Supersonic.Agent.initRewardedVideo(appKey, myUserId);
            Supersonic.Agent.initInterstitial(appKey, myUserId);
            Supersonic.Agent.validateIntegration();

        }
        catch (Exception ex)
        {
            Debug.Log("#error:" + ex.ToString());
        }
    }

    /// <summary>
    /// Forwards Unity's application pause and resume to the SDK.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            Supersonic.Agent.onResume();
        }
    }

    /// <summary>
    /// Handlers are attached while the component is enabled and detached when it is disabled. The
    /// SDK events are static, so a handler left attached would keep this instance referenced and
    /// receiving callbacks.
    /// </summary>
    void OnEnable()
    {
        SubscribeToEvents(true);
    }

    void OnDisable()
    {
        SubscribeToEvents(false);
    }

    //APP FUNCTIONS
    public void ShowRewardedVideo(Utils.AdRewardType adRewardType, string from, int coinAmount = 0, int showedCoins = 0)
    {
        // When no video is available nothing is stored, so the reward state of any earlier request
        // stays in place.
        if (Supersonic.Agent.isRewardedVideoAvailable())
        {
            _coinReward = coinAmount;
            _showedCoins = showedCoins;

            // A showedCoins of zero makes the flying-coin count equal the reward; for example,
            // coinAmount 50 with no showedCoins gives _showedCoins 50.
            if (showedCoins == 0)
            {
                _showedCoins = _coinReward;
            }
            _from = from;
            _currentAdRewardType = adRewardType;
            // The reward arrives later through MyRewardedVideoAdRewardedEvent, which calls
            // RewardPlayer.
            Supersonic.Agent.showRewardedVideo();
        }
        else
        {
            Debug.Log("###SUPERSONIC: Rewarded Video not Available");
        }
    }

    public void ShowOfferWall()
    {
        if (Supersonic.Agent.isOfferwallAvailable())
        {
            Supersonic.Agent.showOfferwall();
        }
        else
        {
            Debug.Log("###SUPERSONIC: Offerwall not Available");
        }
    }

    /// <summary>
    /// Returns false without showing anything unless an interstitial has been reported ready, so
    /// the caller can fall back on that result.
    /// </summary>
    public bool ShowInterstitial(string from)
    {
        if (_interstitialReady)
        {
            _interstitialFrom = from;

            Supersonic.Agent.showInterstitial();
            AnalyticsController.GameAnalyticsDesignEvent(new[] { "Interstitial show", from });
            AnalyticsController.FlurryEvent("INTERSTITIAL_SHOW", new Dictionary<string, string> { { "from", from } });
            // Clearing the flag at once stops a second call from showing the same ad before the
            // next ready event.
            _interstitialReady = false;
            return true;

        }
        Debug.Log("ShowInterstitial, ad not ready");
        return false;
    }

    /// <summary>
    /// Within this class, loading happens only after an interstitial closes, so the first load
    /// needs this method to be called.
    /// </summary>
    public void LoadInterstitial()
    {
        Debug.Log("LoadInterstitial");
        Supersonic.Agent.loadInterstitial();
    }

    void SubscribeToEvents(bool subscribe)
    {
        if (subscribe)
        {
            SupersonicEvents.onRewardedVideoInitSuccessEvent += MyRewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent += MyRewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent += MyRewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += MyRewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent += MyRewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent += MyVideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent += MyVideoStartEvent;
            SupersonicEvents.onVideoEndEvent += MyVideoEndEvent;
            SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
            SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailEvent;
            SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
            SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
            SupersonicEvents.onInterstitialShowSuccessEvent += InterstitialShowSuccessEvent;
            SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
            SupersonicEvents.onInterstitialClickEvent += InterstitialAdClickedEvent;
            SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
            SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
            SupersonicEvents.onOfferwallInitSuccessEvent += MyOfferwallInitSuccessEvent;
            SupersonicEvents.onOfferwallInitFailEvent += MyOfferwallInitFailEvent;
            SupersonicEvents.onOfferwallOpenedEvent += MyOfferwallOpenedEvent;
            SupersonicEvents.onOfferwallShowFailEvent += MyOfferwallShowFailEvent;
            SupersonicEvents.onOfferwallAdCreditedEvent += MyOfferwallAdCreditedEvent;
            SupersonicEvents.onGetOfferwallCreditsFailEvent += MyGetOfferwallCreditsFailEvent;
            SupersonicEvents.onOfferwallClosedEvent += MyOfferwallClosedEvent;
        }
        else
        {
            SupersonicEvents.onRewardedVideoInitSuccessEvent -= MyRewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent -= MyRewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent -= MyRewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent -= MyRewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent -= MyRewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent -= MyVideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent -= MyVideoStartEvent;
            SupersonicEvents.onVideoEndEvent -= MyVideoEndEvent;
            SupersonicEvents.onInterstitialInitSuccessEvent -= InterstitialInitSuccessEvent;
            SupersonicEvents.onInterstitialInitFailedEvent -= InterstitialInitFailEvent;
            SupersonicEvents.onInterstitialReadyEvent -= InterstitialReadyEvent;
            SupersonicEvents.onInterstitialLoadFailedEvent -= InterstitialLoadFailedEvent;
            SupersonicEvents.onInterstitialShowSuccessEvent -= InterstitialShowSuccessEvent;
            SupersonicEvents.onInterstitialShowFailedEvent -= InterstitialShowFailEvent;
            SupersonicEvents.onInterstitialClickEvent -= InterstitialAdClickedEvent;
            SupersonicEvents.onInterstitialOpenEvent -= InterstitialAdOpenedEvent;
            SupersonicEvents.onInterstitialCloseEvent -= InterstitialAdClosedEvent;
            SupersonicEvents.onOfferwallInitSuccessEvent -= MyOfferwallInitSuccessEvent;
            SupersonicEvents.onOfferwallInitFailEvent -= MyOfferwallInitFailEvent;
            SupersonicEvents.onOfferwallOpenedEvent -= MyOfferwallOpenedEvent;
            SupersonicEvents.onOfferwallShowFailEvent -= MyOfferwallShowFailEvent;
            SupersonicEvents.onOfferwallAdCreditedEvent -= MyOfferwallAdCreditedEvent;
            SupersonicEvents.onGetOfferwallCreditsFailEvent -= MyGetOfferwallCreditsFailEvent;
            SupersonicEvents.onOfferwallClosedEvent -= MyOfferwallClosedEvent;
        }
    }

    //REWARDED VIDEO
    void MyRewardedVideoInitSuccessEvent()
    {
        Debug.Log("###SUPERSONIC: Rewarded Video init was succesful");
    }

    void MyRewardedVideoInitFailEvent(SupersonicError supersonicError)
    {
        Debug.Log("###SUPERSONIC: Rewarded Video Error: " + supersonicError.ToString());
    }

    void MyRewardedVideoAdOpenedEvent()
    {
        // Muting lasts while the ad plays, and MyRewardedVideoAdClosedEvent restores the sound.
        ToggleSounds(false);
        PauseGame(true);
        AnalyticsController.GameAnalyticsDesignEvent(new[] { "Ad", "Started", _from });
        var dict = new Dictionary<string, string>();
        // Each opened rewarded video is reported to AppsFlyer as one ad watch with a fixed revenue
        // string of 0.01 USD.
        dict.Add("af_currency", "USD");
        dict.Add("af_revenue", "0.01");
        dict.Add("af_quantity", "1");
        dict.Add("af_content_type", "ad");
        AppsFlyer.trackRichEvent("af_ad_watched", dict);
        Debug.Log("###SUPERSONIC: Rewarded Video opened");
    }

    void MyRewardedVideoAdRewardedEvent(SupersonicPlacement supersonicPlacement)
    {
        Debug.Log("###SUPERSONIC: Rewarded Video reward player event");
        RewardPlayer();
    }


    void MyRewardedVideoAdClosedEvent()
    {
        ToggleSounds(true);
        PauseGame(false);
        // Flying coins are played on every close, using _showedCoins and the current multiplier;
        // the coins themselves are paid in RewardPlayer, not here.
        ShowFlyingCoins();

        Debug.Log("###SUPERSONIC: Rewarded Video closed!");
    }

    void MyVideoAvailabilityChangedEvent(bool availibilityChanged)
    {
        Debug.Log("###SUPERSONIC: Video availibility changed! Availibility Changed" + availibilityChanged);
    }

    void MyVideoStartEvent()
    {
        Debug.Log("###SUPERSONIC: Video started");
    }

    void MyVideoEndEvent()
    {
        Debug.Log("###SUPERSONIC: Rewarded Video ended!");
    }

    //OFFER WALL
    void MyOfferwallInitSuccessEvent()
    {
        Debug.Log("###SUPERSONIC:Offerwall init was successful!");
        // Requests the current offerwall credits as soon as initialization succeeds.
        Supersonic.Agent.getOfferwallCredits();
    }

    void MyOfferwallInitFailEvent(SupersonicError supersonicError)
    {
        Debug.Log("###SUPERSONIC: Offerwall init failed");
    }

    void MyOfferwallOpenedEvent()
    {
        ToggleSounds(false);
        PauseGame(true);
        Debug.Log("###SUPERSONIC: Offerwall opened");
    }

    void MyOfferwallAdCreditedEvent(Dictionary<string, System.Object> dict)
    {
        // Both keys must be present, since the Dictionary indexer throws KeyNotFoundException for
        // a missing key.
        int credits = Convert.ToInt32(dict["credits"]);
        bool totalCreditsFlag = Convert.ToBoolean(dict["totalCreditsFlag"]);
        // Check if this is a true Credit or just a "leftover" event from previous session (totalCreditsFlag = true is leftover event)
        if (credits > 0 && !totalCreditsFlag)
        {
            // Credits go straight into the coin balance, one coin per credit, and are saved at
            // once.
            SingletonBase<GameManager>.Instance.PlayerData.coins += credits;

            SingletonBase<GameManager>.Instance.SaveGame();

            var dictionary = new Dictionary<string, string>();

            dictionary.Add("af_currency", "USD");
            // Two divisions by 100 turn, for example, 250 credits into 0.025, and InvariantCulture
            // keeps a dot as the decimal separator on any device locale.
            float cents = credits / 100f / 100f;
            dictionary.Add("af_revenue", cents.ToString(System.Globalization.CultureInfo.InvariantCulture));
            dictionary.Add("af_quantity", "1");
            dictionary.Add("af_content_type", "offer_completed");

            AppsFlyer.trackRichEvent("af_offer_completed", dictionary);

        }
        Debug.Log("###SUPERSONIC: Offerwall credited");
    }

    void MyOfferwallClosedEvent()
    {
        ToggleSounds(true);
        PauseGame(false);
        // Credits are requested again on every close, as well as after initialization.
        Supersonic.Agent.getOfferwallCredits();
        Debug.Log("###SUPERSONIC: Offerwall closed");
        // The flying-coin amount comes from _showedCoins, which only ShowRewardedVideo sets.
        ShowFlyingCoins();
    }

    void MyOfferwallShowFailEvent(SupersonicError supersonicError)
    {
        Debug.Log("###SUPERSONIC: Offerwall show failed " + supersonicError.ToString());
    }

    void MyGetOfferwallCreditsFailEvent(SupersonicError supersonicError)
    {
        Debug.Log("###SUPERSONIC: Offerwall credits failed!");
    }

    //INTERSTITIAL
    void InterstitialInitSuccessEvent()
    {
        Debug.Log("InterstitialInitSuccessEvent");
    }
    void InterstitialInitFailEvent(SupersonicError error)
    {
        Debug.Log("InterstitialInitFailEvent");
    }
    void InterstitialReadyEvent()
    {
        // This flag is the only check ShowInterstitial makes before showing.
        _interstitialReady = true;
        Debug.Log("InterstitialReadyEvent");
    }
    void InterstitialLoadFailedEvent(SupersonicError error)
    {
        Debug.Log("InterstitialLoadFailedEvent");
    }
    void InterstitialShowSuccessEvent()
    {
        Debug.Log("InterstitialShowSuccessEvent");
    }
    void InterstitialShowFailEvent(SupersonicError error)
    {
        Debug.Log("InterstitialShowFailEvent");
    }
    void InterstitialAdClickedEvent()
    {
        Debug.Log("InterstitialAdClickedEvent");
        AnalyticsController.GameAnalyticsDesignEvent(new[] { "Interstitial", "Clicked", _interstitialFrom });
        // Uses the language and offset cached in Start, not values read at click time.
        AnalyticsController.FlurryEvent("INTERSTITIAL_CLICKED", new Dictionary<string, string> { { "from", _interstitialFrom }, { "language", language }, { "timezone", utcOffset } });
    }
    void InterstitialAdOpenedEvent()
    {
        Debug.Log("InterstitialAdOpenedEvent");
    }
    void InterstitialAdClosedEvent()
    {
        Debug.Log("InterstitialAdClosedEvent");
        // Loading on close keeps the ready-flag cycle going, since the flag is set again only by
        // the next ready event.
        LoadInterstitial();
    }

    //UTILITY
    private void RewardPlayer()
    {
        //Player finished the ad, we analyse and congrat him.
        string language = SingletonBase<LocalizationManager>.Instance.GetCurrentLanguage().ToString();
        TimeSpan offset = SingletonBase<LocalizationManager>.Instance.GetUtcOffset();
        string utcOffset = offset.ToString();
        // The language and offset locals shadow the cached fields, so AD_FINISHED reports values
        // read at reward time.
        AnalyticsController.GameAnalyticsDesignEvent(new[] { "Ad", "Finished", _from });
        AnalyticsController.FlurryEvent("AD_FINISHED", new Dictionary<string, string> { { "from", _from }, { "language", language }, { "timezone", utcOffset } });
        GameManager gm = SingletonBase<GameManager>.Instance;
        // Only Coins, SkipMission and UnlockDailyMission change game state; the other cases do
        // nothing here.
        switch (_currentAdRewardType)
        {
            case Utils.AdRewardType.None:
                break;
            case Utils.AdRewardType.Coins:
                // _coinReward is overwritten with the multiplied amount; for example, 50 coins
                // with a multiplier of 2 adds 100 and reports 100 to analytics.
                _coinReward = _coinReward * gm.GetRewardMultiplier();
                gm.PlayerData.coins += _coinReward;
                AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, _coinReward, Utils.CurrencyType.Coins, "AdReward", Utils.AnalyticsItemType.Reward);
                gm.SaveGame();
                break;
            case Utils.AdRewardType.SkipMission:
                // Mission IDs below 10000 advance the normal unlock count and all others advance
                // the hardcore count. Both are clamped to the pool's mission count, so 5 of 5
                // unlocked stays 5.
                if (gm.currentMission.id < 10000)
                {
                    gm.CurrentMissionPool.missionsUnlocked = Mathf.Min(gm.CurrentMissionPool.missionsUnlocked + 1, gm.CurrentMissionPool.missions.Count);
                }
                else
                {
                    gm.CurrentMissionPool.hardcoreMissionsUnlocked = Mathf.Min(gm.CurrentMissionPool.hardcoreMissionsUnlocked + 1, gm.CurrentMissionPool.missions.Count);
                }
                // DateTime.Today is local midnight, so this sets the next skip time to the start
                // of tomorrow, local time.
                gm.PlayerData.nextMissionSkipTime = DateTime.Today.AddDays(1);
                gm.SaveGame();
                //Update missions
                MissionRingView ringView = FindObjectOfType<MissionRingView>();
                ringView.touchEnabled = true;
                ringView.RefreshCards();
                ringView.MoveToLastOpenMission();
                break;
            case Utils.AdRewardType.SkipMissionWaitTime:
                break;
            case Utils.AdRewardType.UnlockDailyMission:
                //Open next day's mission.

                FindObjectOfType<CalendarController>().ResolvePendingDailyMission();

                break;
            case Utils.AdRewardType.DoubleMissionRewardCoins:
                break;
            default:
                break;
        }
    }

    void ToggleSounds(bool toggleOn)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so music and effects are muted or
        // unmuted only when their setting is stored as 1. A player who turned them off is never
        // unmuted by an ad.
        if (PlayerPrefs.GetInt("MusicEnabled") == 1)
        {
            if (toggleOn)
            {
                SingletonBase<AudioManager>.Instance.UnMuteMusic();
            }
            else
            {
                SingletonBase<AudioManager>.Instance.MuteMusic();
            }
        }
        if (PlayerPrefs.GetInt("SoundFXEnabled") == 1 && PlayerPrefs.GetInt("SoundFXEnabled") == 1)
        {
            if (toggleOn)
            {
                SingletonBase<AudioManager>.Instance.UnMuteFX();
            }
            else
            {
                SingletonBase<AudioManager>.Instance.MuteFX();
            }
        }
    }

    void PauseGame(bool pause)
    {
    }

    private void ShowFlyingCoins()
    {
        GameManager gm = SingletonBase<GameManager>.Instance;
        // For example, _showedCoins 50 with a multiplier of 2 plays 100 flying coins.
        gm.PlayFlyingCoins(_showedCoins * gm.GetRewardMultiplier(), true);
    }

    /// <summary>
    /// Set by ShowRewardedVideo and read by RewardPlayer and ShowFlyingCoins once the ad's
    /// callbacks arrive.
    /// </summary>
    private int _coinReward;
    private int _showedCoins;
    /// <summary>
    /// Reports an interstitial view with value 1 to GameAnalytics and Flurry, using the cached
    /// language and offset.
    /// </summary>
    public void LogInterstitial(string from)
    {
        string[] designEvent = new[] { "Interstitial", "Viewed", from };
        AnalyticsController.GameAnalyticsDesignEvent(designEvent, 1f);

        var eventParams = new Dictionary<string, string> { { "from", from }, { "language", language }, { "timezone", utcOffset } };

        AnalyticsController.FlurryEvent("Interstitial_viewed", eventParams);
    }
}
