/*
 * Shows a daily reward streak as a strip of five day cells, grants the day's reward, then counts
 * down to the next one. Init must be called before the popup is enabled: it picks the panel,
 * writes day and reward labels, and marks past, current and future cells. OnEnable then schedules
 * GiveReward, which adds coins, or on every fifth day an item prize and a slide-in of the next
 * five days. It then schedules RewardAnimationFinished, which shows the timer and spin button and
 * starts a once-a-second countdown coroutine. _state blocks re-Init while a reward is running and
 * a second finish after the first one; OnDisable undoes panel moves and requires a new Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Utils;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : PopupBase
{
	public GameObject closeButton;
	public GameObject[] spinLights;
	public ParticleSystem[] sparkles;
	public GameObject timeUntilRewardObj;
	public GameObject spinButton;
	public GameObject exclamationBubble;

	public GameObject firstSetOfDaysPanel;
	public GameObject nextSetOfDaysPanel;
	public GameObject nextSetOfDaysAnimatedPanel;

	public Sprite bgPastDay;
	public Sprite bgCurrentDay;
	public Sprite bgFutureDay;
	public Sprite underGlowCurrentDay;
	public Sprite boltReward;

	private GameObject _activeSetOfDays;
	private Text _timeUntilRewardLabel;

	private int _state; 
	// 0 = dont know. to be inited
	// 1 = counting final reward
	// 2 = active & init

	private int _day;
	/// <summary>
	/// Zero-based index of the cell that holds the current day, from 0 to 4.
	/// </summary>
	private int _dayIndex; 

	private DateTime _nextRewardTime;

	private bool _initialized;
	
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start()
	{
		base.Start ();
		_timeUntilRewardLabel = timeUntilRewardObj.transform.FindChild("Label").GetComponent<Text>();
	}

	/// <summary>
	/// Enabling the popup before Init has run shows it without granting any reward.
	/// </summary>
	protected override void OnEnable ()
	{
		if (_initialized == false) {
			return;
		}
		base.OnEnable ();
		closeButton.SetActive (true);

		// The reward starts after a short delay; Invoke keeps going only while this component
		// stays enabled.
		Invoke("GiveReward", 0.65f);
	}


	/// <summary>
	/// Clearing _initialized means the next showing does nothing until Init runs again.
	/// </summary>
	protected override void OnDisable ()
	{
		if (_initialized == false) {
			return;
		}
		base.OnDisable ();
		StopAllCoroutines ();
		// reset to original state
		Vector2 ap = firstSetOfDaysPanel.GetComponent<RectTransform> ().anchoredPosition;
		firstSetOfDaysPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, ap.y);
		ap = nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition;
		nextSetOfDaysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, ap.y);
		ap = nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition;
		nextSetOfDaysAnimatedPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(455, ap.y);
		_initialized = false;
	}

	/// <summary>
	/// Sets up the strip for a one-based streak day and keeps its own copy of the next reward time
	/// for the countdown.
	/// </summary>
	public void Init (int day, DateTime nextRewardTime)
	{
		// While a reward is being granted, a new Init would change the day and cells under the
		// running animation, so it is ignored.
		if (_state == 1) {
			return;
		}
		_day = day;
		_nextRewardTime = nextRewardTime.Copy();

		closeButton.SetActive (false);
		timeUntilRewardObj.SetActive (false);
		spinButton.SetActive (false);
		exclamationBubble.SetActive (false);
		HideSpinLights ();
		HideSparkles ();

		// activate the correct set of days gameobjects (1..5 or 6..10)
		SelectActiveSetOfDays (_day);

		// compute the first day of the active gameobjects
		int weekIndex = day / 5;
		int dayIndex = day % 5;
		// Worked examples: day 7 gives weekIndex 1, dayIndex 2 and firstDay 6; day 10 gives
		// weekIndex 2 and dayIndex 0, so firstDay 11 drops back to 6; day 5 drops from 6 back to
		// 1.
		int firstDay = weekIndex * 5 + 1;
		if (weekIndex > 0 && dayIndex == 0) {
			firstDay -= 5;
		}

		// find gameobjects
		GameObject[] days = GetDaysFromPanel (_activeSetOfDays);

		// set label text
		SetRunningDayLabels (days, firstDay);
		SetRunningRewardLabels (days, firstDay);

		// set god rays on current day gameobject if its not last day
		_dayIndex = dayIndex - 1;
		// A day that is a multiple of 5 has dayIndex 0, so it belongs in the last cell: day 10
		// maps to cell 4, and day 7 to cell 1.
		if (_dayIndex == -1) {
			_dayIndex = 4;
		}

		// sparkles and spinLights are indexed by cell, so both must have at least five entries.
		for (int i = 0; i < days.Length; ++i) {
			Image baseImage = days [i].transform.FindChild ("BaseImage").GetComponent<Image> ();
			Image glowImage = days [i].transform.FindChild ("Glow").GetComponent<Image> ();
			Image checkmarkImage = days [i].transform.FindChild ("CheckMark").GetComponent<Image> ();
			glowImage.enabled = false;
			checkmarkImage.enabled = false;
			if (i < _dayIndex) {
				// past day (already picked)
				baseImage.sprite = bgPastDay;
				checkmarkImage.enabled = true;
				sparkles [i].enableEmission = true;
			} else if (i == _dayIndex) {
				// current day (to be picked)
				baseImage.sprite = bgCurrentDay;
				glowImage.enabled = true;
				glowImage.sprite = underGlowCurrentDay;
				spinLights[i].SetActive(true);
			} else if (i > _dayIndex) {
				// future day (to be picked)
				baseImage.sprite = bgFutureDay;
			}
		}

		// Only from here on will OnEnable and OnDisable act.
		_initialized = true;
	}

	private void SetRunningDayLabels (GameObject[] days, int firstDay)
	{
		for (int i = 0; i < days.Length; ++i) {
			Text dayLabel = days [i].transform.FindChild ("DayLabel").GetComponent<Text> ();
			dayLabel.text = (firstDay + i).ToString ();
		}
	}

	private void SetRunningRewardLabels (GameObject[] days, int firstDay)
	{
		for (int i = 0; i < days.Length; ++i) {
			Text rewardLabel = days [i].transform.FindChild ("RewardLabel").GetComponent<Text> ();
			int reward = GetRewardAmount (firstDay + i);
			if (reward == -1) {
				rewardLabel.text = "?";
			} else {
				rewardLabel.text = reward.ToString ();
			}
		}
	}

	/// <summary>
	/// Rewrites the countdown every second until StopAllCoroutines in OnDisable ends it.
	/// </summary>
	private IEnumerator UpdateTimeField()
	{
		while (true) {
			DateTime timeNow = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			TimeSpan timeUntilReward;
			// A reward time already past shows zero rather than a negative span.
			if (DateTime.Compare(_nextRewardTime, timeNow) == -1) {
				timeUntilReward = TimeSpan.Zero;
			} else {
				timeUntilReward = _nextRewardTime - timeNow;
			}
			string textPart = SingletonBase<LocalizationManager>.Instance.GetString("next_reward_in");
			// Converting the span to a DateTime lets the HH:mm:ss pattern format it; for example,
			// 1 h 2 min 3 s shows as 01:02:03.
			string timePart = new DateTime(timeUntilReward.Ticks).ToString("HH:mm:ss");
			_timeUntilRewardLabel.text = textPart + " " + timePart;
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Sets _state to 1 so Init is ignored until the finish step sets 2, or until exit sets 0.
	/// </summary>
	private void GiveReward ()
	{
		_state = 1;
		// find gameobjects
		GameObject[] days = GetDaysFromPanel (_activeSetOfDays);

		// award bolts or give prize
		int reward = GetRewardAmount(_day);
		// On every fifth day, the item prize popup is shown for 3 s, and both the next-days slide
		// and the finish step run when it ends.
		if (reward == -1) {
			// regular free gift
			float duration = 3;
			TryGiveRewardItem (duration);
			Invoke ("SlideInNextSetOf5Days", duration);
			Invoke ("RewardAnimationFinished", 3);
		} else {
			// give bolts
			GameManager gm = SingletonBase<GameManager>.Instance;
			gm.PlayerData.coins += reward;
			AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, reward, CurrencyType.Coins, "DailyReward", AnalyticsItemType.Reward);
			gm.PlayFlyingCoins(reward, true);

			Invoke("RewardAnimationFinished", 2);
		}

	}

	/// <summary>
	/// Runs once per reward: after _state becomes 2, any later call returns at once.
	/// </summary>
	private void RewardAnimationFinished ()
	{
		if (_state == 2) {
			return;
		}
		Invoke ("ShowTimer", 0.3f);
		Invoke ("ShowSpinButton", 0.6f);

		// find gameobjects
		GameObject[] days = GetDaysFromPanel (_activeSetOfDays);

		// add checkmark icon on today cell
		Image greenCheck = days[_dayIndex].transform.FindChild ("CheckMark").GetComponent<Image> ();
		greenCheck.enabled = true;

		// StartCoroutine cannot run on an inactive GameObject, so the countdown is started only
		// while the popup is shown.
		if (gameObject.activeSelf) {
			StartCoroutine (UpdateTimeField ());
		}

		_state = 2;
	}

	private void ShowTimer ()
	{
		timeUntilRewardObj.SetActive (true);
	}

	private void ShowSpinButton ()
	{
		spinButton.SetActive (true);
	}

	private void ShowExitButton()
	{
		closeButton.SetActive(true);
	}

	/// <summary>
	/// Setting _state back to 0 lets both Init and the finish step run again the next time.
	/// </summary>
	public void OnClickExit ()
	{
		_state = 0;
		gameObject.SetActive (false);
	}

	public void OnClickCasino ()
	{
		OnClickExit ();
		MenuHandlerScript.TransitionToNextScreen (Utils.Menus.PrizeMachine);
	}

	#region easter egg stuff

	private int _clicksOnImageAreacount;
	private bool _showingBubble;

	public void OnClickImageArea ()
	{
		if (_state == 2) {
			++_clicksOnImageAreacount;
			// Every third click, while the countdown state is shown, triggers the bubble, and the
			// count restarts at zero.
			if (_clicksOnImageAreacount > 2) {
				_clicksOnImageAreacount = 0;
				StartCoroutine (ShowExclamationBubble ());
			}
		}
	}
	
	/// <summary>
	/// Days 1 to 5 use the first panel and all later days reuse the second one, which Init relabels
	/// from firstDay; the animated panel stays hidden until the slide-in.
	/// </summary>
	private void SelectActiveSetOfDays (int day)
	{
		firstSetOfDaysPanel.SetActive (false);
		nextSetOfDaysPanel.SetActive (false);
		nextSetOfDaysAnimatedPanel.SetActive (false);
		if (day <= 5) {
			_activeSetOfDays = firstSetOfDaysPanel;
		} else {
			_activeSetOfDays = nextSetOfDaysPanel;
		}
		_activeSetOfDays.SetActive (true);
	}

	private IEnumerator ShowExclamationBubble ()
	{
		// A bubble that is already showing blocks new ones for the 3 s it is on screen.
		if (_showingBubble) {
			yield break;
		}
		_showingBubble = true;
		exclamationBubble.SetActive (true);
		Animator bubbleAnimator = exclamationBubble.GetComponent<Animator> ();
		bubbleAnimator.SetTrigger ("Show");
		yield return new WaitForSeconds (3);
		bubbleAnimator.SetTrigger ("Hide");
		_showingBubble = false;
	}

	/// <summary>
	/// Only reached on multiples of 5: day 5 labels the incoming cells 6 to 10, and day 10 labels
	/// them 11 to 15.
	/// </summary>
	private void SlideInNextSetOf5Days ()
	{
		GameObject[] days = GetDaysFromPanel (nextSetOfDaysAnimatedPanel);
		SetRunningDayLabels (days, _day+1);
		SetRunningRewardLabels (days, _day+1);
		nextSetOfDaysAnimatedPanel.SetActive (true);
		nextSetOfDaysAnimatedPanel.GetComponent<Animator>().SetTrigger ("SlideIn");
		_activeSetOfDays.GetComponent<Animator> ().SetTrigger ("SlideOut");
	}

	#endregion

	#region helpers

	/// <summary>
	/// The panel must have children named Day1 to Day5, and their order gives the cell index used
	/// everywhere above.
	/// </summary>
	private GameObject[] GetDaysFromPanel (GameObject panel)
	{
		GameObject[] days = new GameObject[5];
		Transform p = panel.transform;
		days[0] = p.FindChild("Day1").gameObject;
		days[1] = p.FindChild("Day2").gameObject;
		days[2] = p.FindChild("Day3").gameObject;
		days[3] = p.FindChild("Day4").gameObject;
		days[4] = p.FindChild("Day5").gameObject;
		return days;
	}

	/// <summary>
	/// -1 marks an item-prize day and is shown as "?" in the reward label.
	/// </summary>
	private int GetRewardAmount (int day)
	{
		if (day % 5 == 0) { 
			//normal free prize has no bolts
			return -1;
		}
		// Days 1 to 4 give 100 to 250, days 6 to 9 give 300 to 375, and every later day that is
		// not a multiple of 5 gives 400.
		switch (day) {
		case 1:	return 100;
 		case 2:	return 150;
		case 3:	return 200;
		case 4:	return 250;
		case 6:	return 300;
		case 7:	return 325;
		case 8:	return 350;
		case 9:	return 375;
		default: return 400;
		}
	}

	private void TryGiveRewardItem (float popupShowDuration)
	{
		ContentInfo info = ChooseDailyPrize(Rarity.None);
		Sprite sprite = null;
		string label = string.Empty;
		Vector2 fitCenter = new Vector2 (2f, 2f);
		// An item the player already owns is turned into a fixed bolt grant instead, shown with
		// the bolt sprite.
		bool duplicated = CheckDuplicate(info);
		
		if(duplicated)
		{
			sprite = boltReward;
			label = "+" + GlobalConstants.DUPLICATE_RARE_RARITY_DUST.ToString() + " " + SingletonBase<LocalizationManager>.Instance.GetString("bolts");
			SingletonBase<GameManager>.Instance.PlayerData.bolts += GlobalConstants.DUPLICATE_RARE_RARITY_DUST;
			AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, GlobalConstants.DUPLICATE_RARE_RARITY_DUST, CurrencyType.Bolts, "DailyReward", AnalyticsItemType.Reward);
		}
		else
		{  
			SingletonBase<GameManager>.Instance.AddItemToPlayersCollection(info.itemType, info.id, true, true);
			sprite = SingletonBase<GameManager>.Instance.resourceManager.GetItemThumb(info.itemType, info.id);
			label = info.localizationKey;

			if (info.itemType == ItemType.Level) {
				fitCenter = new Vector2(2,2);
			}
			if (info.itemType == ItemType.Helmet) {
				fitCenter = new Vector2(6,6);
			}
		}

		// With no thumbnail, the reward is still granted but no popup appears.
		if (sprite != null) {
			Popup p = MenuHandlerScript.GetPopup (Popups.WinPopup);
			p.Init(SingletonBase<LocalizationManager>.Instance.GetString("you_got"), SingletonBase<LocalizationManager>.Instance.GetString(label), string.Empty, string.Empty, string.Empty, sprite, fitCenter, null, null, popupShowDuration);
			MenuHandlerScript.ShowPopup(p, true);
		}

	}


	private void HideSpinLights()
	{
		for (int i = 0; i < spinLights.Length; ++i) {
			spinLights[i].SetActive(false);
		}
	}

	private void HideSparkles ()
	{
		for (int i = 0; i < sparkles.Length; ++i) {
			sparkles[i].enableEmission = false;
		}
	}
	
	#endregion
	
	#region copy paste from prize
	
	/// <summary>
	/// Picks a prize by rarity, with each item weighted 15 for common, 10 for rare and 5 for
	/// legendary; items of any other rarity are not added to any group.
	/// </summary>
	private class weighting
	{
		public int commonTotal = 0;
		public int rareTotal = 0;
		public int legendaryTotal = 0;
		
		private float commonWeight = 15;
		private float rareWeight = 10;
		private float legendaryWeight = 5;
		
		public List<ContentInfo> commonEntries = new List<ContentInfo>();
		public List<ContentInfo> rareEntries = new List<ContentInfo>();
		public List<ContentInfo> legendaryEntries = new List<ContentInfo>();
		
		public void addToRarityGroup(ContentInfo item)
		{
			if (item.rarity == Rarity.Common) {
				commonTotal++;
				commonEntries.Add(item);
			}
			if (item.rarity == Rarity.Rare) {
				rareTotal++;
				rareEntries.Add(item);
			}
			if (item.rarity == Rarity.Legendary) {
				legendaryTotal++;
				legendaryEntries.Add(item);
			}
		}
		
		//relative probability that a random item of a given rarity will be chosen
		public float getWeightedChange(Rarity rarity)
		{
			float numerator = 0;
			switch(rarity) {
			case Rarity.Common:
				numerator = commonTotal * commonWeight;
				break; 
			case Rarity.Rare:
				numerator = rareTotal * rareWeight;
				break;
			case Rarity.Legendary:
				numerator = legendaryTotal * legendaryWeight;
				break; 
			}
			
			float denominator = commonTotal * commonWeight + rareTotal * rareWeight + legendaryTotal * legendaryWeight;
			
			// The percentage share of one rarity: with 4 common, 2 rare and 1 legendary items the
			// total is 60 + 20 + 5 = 85, so the shares are about 70.6, 23.5 and 5.9.
			return numerator / denominator * 100f;
		}
		
		/// <summary>
		/// A roll in [0,100) is checked against the running sum of shares: common first, then rare,
		/// and anything above both is legendary.
		/// </summary>
		public Rarity getWeightedRarity()
		{	
			float randomRarity = UnityEngine.Random.Range(0f, 100f);
			
			if (randomRarity < getWeightedChange(Rarity.Common)) {
				return Rarity.Common;
			} else if (randomRarity >= getWeightedChange(Rarity.Common) && randomRarity < getWeightedChange(Rarity.Common) + getWeightedChange(Rarity.Rare)) {
				return Rarity.Rare;
			} else return Rarity.Legendary;
		}
		
		/// <summary>
		/// A forced rarity skips the roll; a chosen rare or legendary group that is empty falls
		/// back to a common item.
		/// </summary>
		public  ContentInfo getWeightedRandomItem(Rarity triggedRarity = Rarity.None)
		{
			Rarity randomRarity;
			if(triggedRarity == Rarity.None)
				randomRarity = getWeightedRarity();
			else
				randomRarity = triggedRarity;

			
			if (randomRarity == Rarity.Legendary && legendaryEntries.Count > 0) {
				int index = UnityEngine.Random.Range(0, legendaryEntries.Count);
				return legendaryEntries[index];
			}
			if (randomRarity == Rarity.Rare && rareEntries.Count > 0) {
				int index = UnityEngine.Random.Range(0, rareEntries.Count);
				return rareEntries[index];
			}
			
			// The common list must not be empty when this fallback is reached, or the index is out
			// of range.
			int idx = UnityEngine.Random.Range(0, commonEntries.Count);
			return commonEntries[idx];
		}
	}
	private class RewardItem
	{
		public ItemType itemType;
		public int id;

		public RewardItem(ItemType itemType, int id)
		{
			this.itemType = itemType;
			this.id = id;
		}
	}

	/// <summary>
	/// Only cars, helmets and levels whose unlock source is the slot machine can be a daily prize.
	/// </summary>
	private ContentInfo ChooseDailyPrize(Rarity forcedRarity = Rarity.None)
	{
		weighting w = new weighting();
		ContentInfo[] carContents = SingletonBase<GameManager>.Instance.resourceManager.carContentArray;;
		ContentInfo[] helmetContents = SingletonBase<GameManager>.Instance.resourceManager.helmetContentArray;;
		ContentInfo[] levelContents = SingletonBase<GameManager>.Instance.resourceManager.levelContentArray;;


		for (int i = 0; i < carContents.Length; ++i) {
			ContentInfo car = carContents[i];
			if (car.unlockedBy == UnlockedBy.SlotMachine) {
				w.addToRarityGroup(car);
			}
		}
		
		for (int i = 0; i < helmetContents.Length; ++i) {
			ContentInfo helm = helmetContents[i];
			if (helm.unlockedBy == UnlockedBy.SlotMachine) {
				w.addToRarityGroup(helm);
			}
		}
		
		for (int i = 0; i < levelContents.Length; ++i) {
			ContentInfo level = levelContents[i];
			if (level.unlockedBy == UnlockedBy.SlotMachine) {
				w.addToRarityGroup(level);
			}
		}
		ContentInfo theRarity = w.getWeightedRandomItem(forcedRarity);
		return theRarity;
	}
	
	/// <summary>
	/// Checks the owned id list that matches the item's type; any other type never counts as a
	/// duplicate.
	/// </summary>
	private bool CheckDuplicate(ContentInfo prize)
	{
		GameManager gm = SingletonBase<GameManager>.Instance;
		if (prize.itemType == ItemType.Car) {
			if (gm.PlayerData.openCarIds.Contains(prize.id)) {
				return true;
			}
		} else if (prize.itemType == ItemType.Helmet) {
			if (gm.PlayerData.openHelmetIds.Contains(prize.id)) {
				return true;
			}
		} else if (prize.itemType == ItemType.Level) {
			if (gm.PlayerData.openLevelIds.Contains(prize.id)) {
				return true;
			}
		}
		return false;
	}
	#endregion
	
}
