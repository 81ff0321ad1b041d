/*
 * Runs the mission reward screen. When enabled it reads the active mission from GameManager and
 * shows two coin rewards, a plain one and a larger ad-backed one, each scaled by the reward
 * multiplier; the layout depends on whether a rewarded video is ready. A click on either button
 * credits coins once, logs analytics, reports the mission to GameManager as completed, saves and
 * loads the Menu scene. OnDisable undoes the layout changes using anchors saved in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class ChooseMissionReward : MonoBehaviour 
{
    public GameObject sparklePrefab;
    public RectTransform normalRewardParent;
    public GameObject doubleRewardParent;
    public RectTransform doubleRewardCoffin;
    public Text normalRewardText;
    public Text doubleRewardText;
    public Text topic;
    private GameManager _gman;
    private bool _giveAllMissionRewards = true;
    private Vector2 _normalCoffinAnchorMin;
    private Vector2 _normalCoffinAnchorMax;
    private Vector2 _normalButtonAnchorMin;
    private Vector2 _normalButtonAnchorMax;
    private int _normalReward;
    private int _doubleReward;
    private bool _rewardCollected;

    private Utils.DynamicGameObjectPool sparklePool;

    private void Awake()
    {
        // Awake runs before the first OnEnable, so these are the anchors as designed, before
        // OnEnable may collapse them to the centre.
        _normalCoffinAnchorMin = normalRewardParent.anchorMin;
        _normalCoffinAnchorMax = normalRewardParent.anchorMax;
    }

    private void OnEnable()
    {
        _gman = SingletonBase<GameManager>.Instance;

        // With no mission, or an inactive one, the method returns before any amount, text or
        // layout is touched, so earlier values remain.
        if (_gman.currentMission == null || !_gman.currentMission.active)
        {
            return;
        }

        int missionId = _gman.currentMission.id;

        // Base amounts are stored unscaled, and the multiplier is applied each time they are shown
        // or credited; a base of 50 with a multiplier of 2 both displays and credits 100.
        _normalReward = _gman.currentMission.CoinRewardAmount();
        _doubleReward = _gman.currentMission.CoinRewardAmountWithAd();
        normalRewardText.text = (_normalReward * _gman.GetRewardMultiplier()).ToString();
        doubleRewardText.text = (_doubleReward * _gman.GetRewardMultiplier()).ToString();

        if (!Supersonic.Agent.isRewardedVideoAvailable())
        {
            doubleRewardParent.SetActive(false);
            // Only x moves to 0.5, so the lone normal option is centred horizontally while its
            // vertical anchors stay as they were.
            normalRewardParent.anchorMin = new Vector2(0.5f, normalRewardParent.anchorMin.y);
            normalRewardParent.anchorMax = new Vector2(0.5f, normalRewardParent.anchorMax.y);
            topic.text = SingletonBase<LocalizationManager>.Instance.GetString("your_gift");
        }
        else
        {
            topic.text = SingletonBase<LocalizationManager>.Instance.GetString("choose_reward");
            StartCoroutine(Sparkle());
        }
    }

    private void OnDisable()
    {
        doubleRewardParent.SetActive(true);
        normalRewardParent.anchorMin = _normalCoffinAnchorMin;
        normalRewardParent.anchorMax = _normalCoffinAnchorMax;
        StopAllCoroutines();
    }

    public void OnClickNormalReward()
    {
        // This flag is shared with OnClickDoubleReward, so the first click on either button wins
        // and later taps before the scene change add nothing.
        if (_rewardCollected) return;
        _rewardCollected = true;
        _gman.PlayerData.coins += _normalReward * _gman.GetRewardMultiplier();
        AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, _normalReward * _gman.GetRewardMultiplier(), Utils.CurrencyType.Coins, "MissionReward", Utils.AnalyticsItemType.Reward);
        _gman.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();

        if (_giveAllMissionRewards)
        {
            _gman.GiveRewards(_gman.currentMission, false);
        }

        _gman.currentMission.rewardCollected = true;
        SingletonBase<GameManager>.Instance.MissionCompleted(_gman.currentMission);
        _gman.SaveGame();
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Reward collected", "Double reward - false" }, 0);
        AnalyticsController.FlurryEvent("MISSION_REWARD_COLLECTED", new Dictionary<string, string> { { "Double reward", "NO" } });
        GoToMenu();
    }

    public void OnClickDoubleReward()
    {
        if (_rewardCollected) return;
        _rewardCollected = true;
        // Only the normal amount is credited here; the difference is passed to the rewarded video
        // request below.
        _gman.PlayerData.coins += _normalReward * _gman.GetRewardMultiplier();
        AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, _normalReward * _gman.GetRewardMultiplier(), Utils.CurrencyType.Coins, "MissionReward", Utils.AnalyticsItemType.Reward);

        // Availability is checked again at click time; if the video is no longer available, the
        // recorded award falls back to the normal amount.
        if (Supersonic.Agent.isRewardedVideoAvailable())
        {
            _gman.coinsAwardedFromMission = _doubleReward * _gman.GetRewardMultiplier();
        }
        else
        {
            _gman.coinsAwardedFromMission = _normalReward * _gman.GetRewardMultiplier();
        }

        if (_giveAllMissionRewards)
        {
            _gman.GiveRewards(_gman.currentMission, false);
        }

        _gman.currentMission.rewardCollected = true;
        SingletonBase<GameManager>.Instance.MissionCompleted(_gman.currentMission);
        _gman.SaveGame();
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Reward collected", "Double reward - true" }, 1);
        AnalyticsController.FlurryEvent("MISSION_REWARD_COLLECTED", new Dictionary<string, string> { { "Double reward", "YES" } });
		// The helper receives unscaled amounts. With normal 50 and double 100 it gets 50 as the
		// difference and 100 as the total, while the player has already been credited 50 times the
		// multiplier.
		GameObject.FindGameObjectWithTag ("Supersonic").GetComponent<SuperSonicHelper> ().ShowRewardedVideo (Utils.AdRewardType.Coins, "DoubleMissionReward", _doubleReward - _normalReward, _doubleReward);		
        GoToMenu();
    }

    private void GoToMenu()
    {
        // SceneManager.LoadScene finishes on the next frame, so activeScene is set while this
        // scene is still running.
        SceneManager.LoadScene("Menu");
        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Menu;
    }

    private IEnumerator Sparkle()
    {
        sparklePool = new Utils.DynamicGameObjectPool(sparklePrefab, 10, 2, doubleRewardCoffin);
        while (true)
        {
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.4f));
            // The int overload of Random.Range excludes its max, so offsets run from -90 to 89 in
            // x and from -60 to 59 in y around the coffin's anchored position.
            var sparklePos = doubleRewardCoffin.anchoredPosition +  new Vector2(Random.Range(-90,90), Random.Range(-60,60));
            GameObject sparkle = sparklePool.AcquireObject();
            RectTransform sparkleTransform = sparkle.GetComponent<RectTransform>();
            sparkleTransform.anchoredPosition = sparklePos;
        }
    }
}
