/*
 * Backs the in-game debug menu, whose UI buttons call its public methods. These edit the player's
 * data held by GameManager (owned cars, helmets and levels, finished missions, coin, key and bolt
 * balances, statistics), shift the game's notion of today for daily missions, and switch the
 * language. Most edits either call SaveGame directly or end in ApplyChanges, which saves and then
 * reloads the Menu scene. Per-item toggles go through AddContentToPlayer and
 * RemoveContentFromPlayer. Bulk edits raise OnDebugToolsRefreshed so that each
 * DebugToolsContentButton re-reads its state. Start destroys the whole object outside debug
 * builds, and most methods also return early there.
 */
using QuameLio;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugToolsBehaviour : SingletonBase<DebugToolsBehaviour> {
    public delegate void DoOnDebugToolsRefreshed();
    /// <summary>
    /// Starts with an empty handler so that it is never null. DebugToolsContentButton subscribes
    /// RefreshButton here, and NotifyUIElements raises it after bulk edits.
    /// </summary>
    public event DoOnDebugToolsRefreshed OnDebugToolsRefreshed = delegate {};
    /// <summary>
    /// Cached in Start. Only OpenAllCarsLevelsHelmets reads it, so that method needs Start to have
    /// run first.
    /// </summary>
    GameManager _gman;
    /// <summary>
    /// Set in Start to this behaviour's own game object, so HideDebugMenu hides the whole menu,
    /// this script included.
    /// </summary>
    GameObject testingMenu = null;
    public GameObject tabViewPrefab;
    /// <summary>
    /// The tab view currently shown. ReloadDebugTools replaces it, and ToggleActive shows or hides
    /// it.
    /// </summary>
    public GameObject tabView;

    /// <summary>
    /// Shows the current daily mission after the date-shifting methods change today.
    /// </summary>
    public Text dailyMissionName;

	void Start ()
	{
	    // Outside debug builds the menu removes itself, so none of its tools can be reached there.
	    if (!Debug.isDebugBuild)
	    {
	        Destroy(this.gameObject);
	        return;
	    }

        _gman = GameManager.Instance;

        testingMenu = gameObject;
		
	}

    public void ToggleActive()
    {
        // Uses activeInHierarchy, not activeSelf. If a parent is inactive, the view reads as
        // hidden, so this call activates it.
        tabView.SetActive(!tabView.activeInHierarchy);
    }

    public void ReloadContentTabs()
    {
        // The true argument includes inactive children, so tabs that are not currently shown are
        // reloaded too.
        var contentScrollViews = GetComponentsInChildren<DebugToolsScrollView>(true);
        foreach (DebugToolsScrollView scrollView in contentScrollViews)
        {
            scrollView.Reload();
        }
        var missionPoolList = GetComponentInChildren<DebugToolsMissionPoolList>(true);
        missionPoolList.Reload();
        var missionList = GetComponentInChildren<DebugToolsMissionList>(true);
        missionList.Reload();
    }

    public void AddContentToPlayer(DebugToolsContentItemType debugToolsItemType, int id)
    {
        // Adding an id that is already in the HashSet leaves the set unchanged. Item types with no
        // case fall through with no change.
        switch (debugToolsItemType) {
            case DebugToolsContentItemType.CAR:
                GameManager.Instance.PlayerData.openCarIds.Add(id);
                break;
            case DebugToolsContentItemType.HELMET:
                GameManager.Instance.PlayerData.openHelmetIds.Add(id);
                break;
            case DebugToolsContentItemType.LEVEL:
			    GameManager.Instance.PlayerData.openLevelIds.Add(id);
                break;
            case DebugToolsContentItemType.MISSION:
                // Missions have no set of their own. The id is marked finished in every pool that
                // contains a mission with that id, and nothing changes if no pool does.
                foreach (Serializer.MissionPool pool in GameManager.Instance.PlayerData.missionPools) {
                    foreach (var mission in pool.missions) {
                        if(mission.id == id) {
                            pool.finishedMissionIds.Add(id);
                        }
                    }
                }
                break;            
        }
    }

    public void RemoveContentFromPlayer(DebugToolsContentItemType debugToolsItemType, int id)
    {
        switch (debugToolsItemType)
        {
            case DebugToolsContentItemType.CAR:
                // HashSet.Remove on an absent id just returns false, so removing twice is
                // harmless.
                GameManager.Instance.PlayerData.openCarIds.Remove(id);
                break;
            case DebugToolsContentItemType.HELMET:
                GameManager.Instance.PlayerData.openHelmetIds.Remove(id);
                break;
            case DebugToolsContentItemType.LEVEL:
                GameManager.Instance.PlayerData.openLevelIds.Remove(id);
                break;
            case DebugToolsContentItemType.MISSION:
                // Mirrors AddContentToPlayer: the id leaves the finished list of every pool that
                // holds that mission.
                foreach (Serializer.MissionPool pool in GameManager.Instance.PlayerData.missionPools)
                {
                    foreach (var mission in pool.missions)
                    {
                        if (mission.id == id)
                        {
                            pool.finishedMissionIds.Remove(id);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Grants every item that the resource manager reports as open content of the given type,
    /// adding its id to the matching player set, then refreshes all content buttons.
    /// </summary>
    public void AddAllContentItems(DebugToolsContentItemType itemType)
    {
        var manager = GameManager.Instance;
        ContentInfo[] contentArray = null;

        HashSet<int> playerSet = null;

        switch (itemType) {
            case DebugToolsContentItemType.CAR:
                contentArray = manager.resourceManager.GetOpenContentItems( Utils.ItemType.Car );
                playerSet = manager.PlayerData.openCarIds;
                break;
            case DebugToolsContentItemType.HELMET:
                contentArray = manager.resourceManager.GetOpenContentItems( Utils.ItemType.Helmet );
                playerSet = manager.PlayerData.openHelmetIds;
                break;
            case DebugToolsContentItemType.LEVEL:
                contentArray = manager.resourceManager.GetOpenContentItems( Utils.ItemType.Level );
                playerSet = manager.PlayerData.openLevelIds;
                break;
            // Missions are skipped, and no refresh event is raised.
            case DebugToolsContentItemType.MISSION:                    
                return;
            default:
                break;
        }
        // Ids already owned are ignored by the HashSet, so a repeat call changes nothing.
        foreach (var content in contentArray) {
            playerSet.Add(content.id);
        }
        NotifyUIElements();
    }

    /// <summary>
    /// Resets the type's owned set to a fixed list of five ids, the same lists that
    /// OpenBasicCarsLevelsHelmets uses, rather than emptying it. It then refreshes the content
    /// buttons. Missions and other types return with no change and no event.
    /// </summary>
    public void RemoveAllContentItems(DebugToolsContentItemType itemType)
    {
        var manager = GameManager.Instance;

        ContentInfo[] contentArray = null;

        HashSet<int> playerSet = null;

        switch (itemType)
        {
            case DebugToolsContentItemType.CAR:
                playerSet = manager.PlayerData.openCarIds;
                // Clear runs first so that only the listed ids remain. UnionWith alone would keep
                // everything already owned.
                playerSet.Clear();
                playerSet.UnionWith( new List<int>{ 7, 8, 9, 11, 15 } );
                break;
            case DebugToolsContentItemType.HELMET:
                playerSet = manager.PlayerData.openHelmetIds;
                playerSet.Clear();
                playerSet.UnionWith( new List<int>{ 1, 5, 13, 14, 24 } );
                break;
            case DebugToolsContentItemType.LEVEL:
                playerSet = manager.PlayerData.openLevelIds;
                playerSet.Clear();
                playerSet.UnionWith( new List<int>{ 1, 2, 7, 19, 21 } );
                break;
            case DebugToolsContentItemType.MISSION:
                return;
            default:
                return;
        }        
        NotifyUIElements();
    }

    private void NotifyUIElements()
    {
        // Content buttons that hear this set IsToggled from the player data, which in turn calls
        // AddContentToPlayer or RemoveContentFromPlayer for them.
        if (OnDebugToolsRefreshed != null)
            OnDebugToolsRefreshed();
    }

    /// <summary>
    /// Saves first and then loads the Menu scene. DebugToolsApplyButton and several tools here end
    /// with this call.
    /// </summary>
    public void ApplyChanges()
    {
        GameManager.Instance.SaveGame();
        SceneManager.LoadScene("Menu");
    }

    public void ReloadDebugTools() {
       
        // DestroyImmediate removes the old TabViewParent child at once, so no second child with
        // that name exists when the new one is added. FindChild looks only at direct children, by
        // name.
        DestroyImmediate(transform.FindChild("TabViewParent").gameObject);
        
        var instance = (GameObject) Instantiate( tabViewPrefab, Vector3.zero, Quaternion.identity );
        instance.name = "TabViewParent";
        // Reassigned so that ToggleActive acts on the new view.
        tabView = instance;
        // False keeps the prefab's local position, rotation and scale relative to this transform
        // instead of its world values.
        tabView.transform.SetParent(this.transform, false);
    }

    public void OpenAllCarsLevelsHelmets()
    {
        if (!Debug.isDebugBuild)
            return;
        // Adds every car, level and helmet whose unlockedBy is not IAP, leaving purchase-unlocked
        // items as they are, then saves and reloads through ApplyChanges.
        for (int i=0; i<_gman.resourceManager.carContentArray.Length; i++)
        {
            ContentInfo carInfo = _gman.resourceManager.carContentArray[i];
            if(carInfo.unlockedBy != Utils.UnlockedBy.IAP)
                _gman.PlayerData.openCarIds.Add(carInfo.id);
        }
        for (int i=0; i<_gman.resourceManager.levelContentArray.Length; i++)
        {
            ContentInfo levelInfo = _gman.resourceManager.levelContentArray[i];
            if(levelInfo.unlockedBy != Utils.UnlockedBy.IAP)
                _gman.PlayerData.openLevelIds.Add(levelInfo.id);
        }
        for (int i=0; i<_gman.resourceManager.helmetContentArray.Length; i++)
        {
            ContentInfo helmetInfo = _gman.resourceManager.helmetContentArray[i];
            if(helmetInfo.unlockedBy != Utils.UnlockedBy.IAP)
                _gman.PlayerData.openHelmetIds.Add(helmetInfo.id);
        }
        ApplyChanges();
    }

    public void OpenBasicCarsLevelsHelmets()
    {
        if (!Debug.isDebugBuild)
            return;
        // Clearing first replaces the owned sets with exactly the listed ids instead of adding to
        // them.
        GameManager.Instance.PlayerData.openCarIds.Clear();
        GameManager.Instance.PlayerData.openLevelIds.Clear();
        GameManager.Instance.PlayerData.openHelmetIds.Clear();    

        GameManager.Instance.PlayerData.openCarIds.UnionWith(new List<int>{ 7, 8, 9, 11, 15 } );
        GameManager.Instance.PlayerData.openLevelIds.UnionWith( new List<int>{ 1, 2, 7, 19, 21 } );
        GameManager.Instance.PlayerData.openHelmetIds.UnionWith( new List<int>{ 1, 5, 13, 14, 24 } );

        ApplyChanges();
    }

    public void HideFPSCounter()
    {
        if (!Debug.isDebugBuild)
            return;
        GameManager.Instance.showFPSCounter = false;
    }

    public void ChangeCoinBalance(int amount)
    {
        if (!Debug.isDebugBuild)
            return;
        // The balance is clamped at zero: with 30 coins, an amount of -50 gives Math.Max(0, -20) =
        // 0. The coin animation gets the size of the change, so -50 plays 50.
        GameManager.Instance.PlayerData.coins = Math.Max(0,GameManager.Instance.PlayerData.coins + amount);
        GameManager.Instance.SaveGame();
        GameManager.Instance.PlayFlyingCoins(Math.Abs(amount), false);
    }

    public void SetCoinsToZero()
	{
		if (!Debug.isDebugBuild)
			return;
		GameManager.Instance.PlayerData.coins = 0;
		GameManager.Instance.SaveGame();
		// Math.Abs(1) is 1, so the animation plays for a single coin whatever the old balance was.
		GameManager.Instance.PlayFlyingCoins(Math.Abs(1), false);
	}

    public void ChangeKeyBalance(int amount)
    {
        if (!Debug.isDebugBuild)
            return;
        // Clamped at zero like coins: 3 keys and an amount of -5 give 0.
        GameManager.Instance.PlayerData.keys = Math.Max(0,GameManager.Instance.PlayerData.keys + amount);
        GameManager.Instance.SaveGame();
    }

    public void SetKeysToZero()
    {
        if (!Debug.isDebugBuild)
            return;
        GameManager.Instance.PlayerData.keys = 0;
        GameManager.Instance.SaveGame();
    }

    public void ChangeBoltBalance(int amount)
    {
        if (!Debug.isDebugBuild)
            return;
        // Same clamp at zero. No animation plays here.
        GameManager.Instance.PlayerData.bolts = Math.Max(0, GameManager.Instance.PlayerData.bolts + amount);
        GameManager.Instance.SaveGame();
    }

    public void SetBoltsToZero()
    {
        if (!Debug.isDebugBuild)
            return;
        GameManager.Instance.PlayerData.bolts = 0;
        GameManager.Instance.SaveGame();
    }

    public void OpenAllMissions()
    {
        if (!Debug.isDebugBuild)
            return;
        // This is a static flag on MissionRingView rather than player data, so SaveGame is not
        // called for it.
        MissionRingView.ALL_MISSIONS_OPEN = true;
    }

    public void CloseAllMissions()
    {
        if (!Debug.isDebugBuild)
            return;
        MissionRingView.ALL_MISSIONS_OPEN = false;
    }

	public void HideDebugMenu()
	{
		if (!Debug.isDebugBuild)
			return;
		// Deactivates this object itself, so the menu stays hidden until something else
		// reactivates it.
		testingMenu.SetActive(false);
	}   

	public void ChangeLanguage()
	{
		if (!Debug.isDebugBuild)
			return;
		// Steps to the next language by its enum name and reloads Menu.
		LocalizationManager.Instance.LoadLanguage(LocalizationManager.Instance.GetNextLanguage().ToString());
		SceneManager.LoadScene("Menu");
	}

	public void SetDropDownLanguage()
	{
		if (!Debug.isDebugBuild)
			return;

		// The selected index is cast to the Languages enum, so the dropdown's options must be in
		// the same order as the enum's values. GameObject.Find searches by name among active
		// objects only.
		int index = GameObject.Find("LanguageDropdownmenu").GetComponent<Dropdown>().value;

		LocalizationManager.Instance.LoadLanguage(((LocalizationManager.Languages)index).ToString());
		SceneManager.LoadScene("Menu");
	}
	public void AddPlayedKothGames()
	{
		if (!Debug.isDebugBuild)
			return;
		// Statistic counters rise by one per press and are saved right away.
		GameManager.Instance.PlayerData.statistics.GamesPlayed1PKot += 1;
		GameManager.Instance.SaveGame();
	}

	public void AddCompletedMissionCount()
	{
		if (!Debug.isDebugBuild)
			return;
		GameManager.Instance.PlayerData.statistics.MissionCompleted += 1;
		GameManager.Instance.SaveGame();
	}

	public void FaceBookLiked()
	{
		if (!Debug.isDebugBuild)
			return;
		GameManager.Instance.PlayerData.fbLikeRewardReclaimed = true;
		GameManager.Instance.SaveGame();
	}

	public void CreateNextDailyMission()
	{
		if (!Debug.isDebugBuild)
			return;
		// Date drops the time of day before the shift, so 31 January 15:00 becomes 1 February
		// 00:00. dailyMissionDate is set to the same day.
		GameManager.Instance.today = GameManager.Instance.today.Date.AddDays(1);
		GameManager.Instance.dailyMissionDate = GameManager.Instance.today;
		Debug.Log("today: " + GameManager.Instance.today.Day + " / " + GameManager.Instance.today.Month + " / " + GameManager.Instance.today.Year);
		dailyMissionName.text = "Current daily mission:\n" + GameManager.Instance.GetDailyMission(GameManager.Instance.today).missionName;
		SceneManager.LoadScene("Menu");
	}

	public void CreatePreviousDailyMission()
	{
		if (!Debug.isDebugBuild)
			return;
		// Same as CreateNextDailyMission but one day back, so 1 March becomes the last day of
		// February.
		GameManager.Instance.today = GameManager.Instance.today.Date.AddDays(-1);
		GameManager.Instance.dailyMissionDate = GameManager.Instance.today;
		Debug.Log("today: " + GameManager.Instance.today.Day + " / " + GameManager.Instance.today.Month + " / " + GameManager.Instance.today.Year);
		dailyMissionName.text = "Current daily mission:\n" + GameManager.Instance.GetDailyMission(GameManager.Instance.today).missionName;
		SceneManager.LoadScene("Menu");
	}

	public void OpenWholeMonth()
	{
		if (!Debug.isDebugBuild)
			return;
        DateTime today = GameManager.Instance.today.Date;
        int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
        // On the last day of a month, this first steps into the next month: 30 April becomes 1
        // May, and the jump below then gives 31 May.
        if(daysInMonth == today.Day)
        {
            GameManager.Instance.today = GameManager.Instance.today.Date.AddDays(1);
            today = GameManager.Instance.today.Date;
            daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);
        }

		// Moves to the month's last day: from 10 April, 30 - 10 = 20 days ahead gives 30 April.
		// This method leaves dailyMissionName unchanged.
		GameManager.Instance.today = GameManager.Instance.today.Date.AddDays(daysInMonth - today.Day);
		GameManager.Instance.dailyMissionDate = GameManager.Instance.today;
		Debug.Log("today: " + GameManager.Instance.today.Day + " / " + GameManager.Instance.today.Month + " / " + GameManager.Instance.today.Year);
		SceneManager.LoadScene("Menu");
	}

	public void PreviousMonth()
	{
		if (!Debug.isDebugBuild)
			return;
		
		DateTime today = GameManager.Instance.today.Date;
        int daysInMonth = DateTime.DaysInMonth(today.Year, today.Month);

		// Going back by the day of the month lands on the previous month's last day, so 10 April
		// minus 10 days is 31 March.
		GameManager.Instance.today = GameManager.Instance.today.Date.AddDays(-today.Day);
		GameManager.Instance.dailyMissionDate = GameManager.Instance.today;
		Debug.Log("today: " + GameManager.Instance.today.Day + " / " + GameManager.Instance.today.Month + " / " + GameManager.Instance.today.Year);
		dailyMissionName.text = "Current daily mission:\n" + GameManager.Instance.GetDailyMission(GameManager.Instance.today).missionName;
		SceneManager.LoadScene("Menu");
	}

	public void ShowInterstitial()
	{
		if (!Debug.isDebugBuild)
			return;

		// Looks up the object tagged Supersonic on each call.
		var ss = GameObject.FindGameObjectWithTag("Supersonic").GetComponent<SuperSonicHelper>();
		ss.ShowInterstitial("Menu");
	}

	public void UnlockAllCalendarMissions()
	{
        DateTime currentDate = GameManager.Instance.today;
        // The month length comes from the Gregorian calendar, as the DateTime values below do.
        System.Globalization.GregorianCalendar calendar = new System.Globalization.GregorianCalendar();
        int daysInMonth = calendar.GetDaysInMonth(currentDate.Year, currentDate.Month);
        Debug.Log("Days in month: " + daysInMonth);

        // Visits every day of today's month, 1 to 30 for April. For each date it asks
        // GetDailyMission and adds that mission's id to unlockedDailyMissions. ApplyChanges then
        // saves and reloads.
        for(int day = 1; day <= daysInMonth; day++)
        {
            Serializer.Mission mission = GameManager.Instance.GetDailyMission(new DateTime(currentDate.Year, currentDate.Month, day));
            GameManager.Instance.PlayerData.unlockedDailyMissions.Add(mission.id);
            Debug.Log("Unlocked mission for " + new DateTime(currentDate.Year, currentDate.Month, day));
        }
        ApplyChanges();
	}

}
