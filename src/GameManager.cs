#pragma warning disable 0162
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GameAnalyticsSDK;

public class GameManager : SingletonBase<GameManager>
{
	//is the sale iap popup (the little shark popup) enabled globally
	public const bool SALE_IAP_POPUP_ENABLED = false;

	//debug stuff
	public bool debugVersion;
	public bool suddenDeathDisabledInDebug;
	public bool randomItemsDisabledInDebug;
	public bool playfabDisabledInDebug;
	public bool overrideSuddenDeathTimeInDebug;
	public float suddenDeathTime;

	public delegate void DoOnPlayerDataChange ();

	/// <summary>
	/// The empty delegate keeps the event non-null, because outside code can only add or remove
	/// handlers and cannot remove this one.
	/// </summary>
	public event DoOnPlayerDataChange OnPlayerDataChange = delegate{}; //No-op init 

	#region SuperstarData
	private SuperstarDataObjects _superstarDataObjects = new SuperstarDataObjects ();
	public SuperstarDataObjects SuperstarDataObjects {
		get {
			return this._superstarDataObjects;
		}
	}
	#endregion

	#region MatchSettings
	public enum MultiplayerMode
	{
		Normal,
		Football
	}

	[Serializable]
	public class MatchSettings
	{
		public Utils.GameMode gameMode;
		public bool demoMode;
		public int p1Car;
		public int p2Car;
		public int p1Helmet;
		public int p2Helmet;
		public bool p1AIOn;
		public bool p2AIOn;
		public int level;
	}

	public MatchSettings matchSettings;

	public class MultiplayerSettings
	{
		public Multiplayer player;
		public bool isHost;
		public int hostID;

		public MultiplayerMode multiplayerMode = MultiplayerMode.Normal;
	}

    
	public MultiplayerSettings multiplayerSettings;

	//for debugging etc
	[Serializable]
	public class PlayerDataSettings
	{
		public bool useTheseSettings;
		public bool clearPlayerData;
		public int coins;
		public double nextMissionSummonTime;
		public double nextFreeGiftSummonTime; 
		public int missionsCompleted;

		public int[] openCarIds;
		public int[] openLevelIds;
		public int[] openHelmetIds;

		public int currentHelmetP1;
		public int currentHelmetP2;

		public Serializer.Mission currentMission;

		public bool fbLikeRewardReclaimed;
		public int missionSkipTime;

		public string playerIdString;

		public int actualSpaceBikeLimit;

		public int bossMissionLimit;

		public bool alienBossDefeated;

	}
    #endregion

	#region CurrentMatchInfo
	public Utils.GameMode selectedGameMode;
	public Serializer.Mission currentMission;

	public TimedThemeEntry[] timedThemes;

	public Utils.LevelTheme defaultGameTheme;
	public Utils.LevelTheme currentGameTheme;

	public bool useNormalMaps;

	public bool adWatched;

	#endregion

	#region Time
	private TimeManager _timeManager;
	private float lastPlaySessionTimeUpdate;

	public int coinsAwardedFromMission;

	public DateTime today;
	public DateTime dailyMissionTestDate;
	public DateTime dailyMissionDate;
	public bool dailyMissionTestModeOn;
	#endregion

	[HideInInspector]
	public Utils.Scenes activeScene;

	#region PlayerData
	public Serializer.DailyChallenge CurrentDailyChallenge {
		get { return PlayerData.dailyChallenge; }
	}

	public Serializer.PlayerDataObject PlayerData { get; private set; }

	//remember the saveGame was loaded
	//this flag and loadedOldSaveFile are separate because loaded unity version save file should count as old save file
	bool _loadedOldSaveFile = false;
	public bool FirstRun { get; private set; }

	public bool missionCompletedForFirstTime = false;

	bool oldSaveFileAvailable = false;
	bool newSaveFileAvailable = false;
	public Serializer.MissionPool CurrentMissionPool { get; set; }
	#endregion

	AchievementManager _achievementManager = new AchievementManager ();
	Utils.PromotionManager _promotionManager = new Utils.PromotionManager ();
	EveryplayManager _everyplayManager = new EveryplayManager ();
	PlayfabManager _playfabManager = new PlayfabManager ();
	private IAPManager _iapManager = new IAPManager ();

	[HideInInspector]
	public StadiumManager stadiumManager = new StadiumManager ();

	[HideInInspector]
	public CalendarManager calendarManager = new CalendarManager ();

	#region ACTIVE_ITEM_IDs
	int _activeLevel;
	int _activeP1Car;
	int _activeP2Car;

	public int ActiveLevel {
		get{ return _activeLevel; }
	}
	public int ActiveP1Car {
		get{ return _activeP1Car; }
	}
	public int ActiveP2Car {
		get{ return _activeP2Car; }
	}

	public void SetActiveLevel(int id)
	{
		this._activeLevel = id;
	}

	public void SetActiveP1Car(int id)
	{
		this._activeP1Car = id;
	}

	public void SetActiveP2Car(int id)
	{
		this._activeP2Car = id;
	}


	#endregion
	#region IManagers
	public AchievementManager AchievementManager {
		get {
			return _achievementManager;
		}
	}

	public Utils.PromotionManager PromotionManager {
		get {
			return _promotionManager;
		}
	}

	public EveryplayManager EveryplayManager {
		get {
			return _everyplayManager;
		}
	}

	public PlayfabManager PlayfabManager {
		get {
			return _playfabManager;
		}
	}

	public IAPManager IAPManager {
		get {
			return _iapManager;
		}
	}
	#endregion

    // WHEN MODIFYING SAVE FILE ADD NEW FIELD HERE, THEN ADD DEFAULT VALUE ASSIGNMENT TO CreateEmptyPlayerData(),
    // THEN INIT THE VALUE TO CORRECT VERSION OF THE GAME.
    readonly string saveFileName = "gamedatau"; //Multiplatform app data path
	//max amount of cars and arenas that player gets for finishing initial mission queue
	public readonly int starterCarCount = 5;
	public readonly int starterHelmetCount = 5;
	public readonly int starterLevelCount = 5;

	//if a mission is "hardcore mission", its id will be normal mission id + this amount
	public readonly int hardcoreMissionIdAddition = 10000;


	public List<Utils.Menus> initialMenuOrder = new List<Utils.Menus> { Utils.Menus.Main };

	//initial menu same as order
	public Utils.Menus initialMenu { get { return initialMenuOrder [0]; } }

	//set in inspector
	public ResourceManager resourceManager;

	//generator creates missions, this is set by this script
	public MissionGenerator _missionGenerator;

	public bool showFPSCounter = true;

	public int selectedDailyMission = -1;


	//Used to remember which campaign is currently active and which countries have it on it and which don't.
	//Server sends here the list of campaigns and the list of countries if there is an active campaign. If there is no campaign of said name, that means there are no countries for that campaign
	public Dictionary<string, HashSet<string>> activeCampaigns = new Dictionary<string, HashSet<string>> ();

	//gets country code and stores it in player data
	public class GetGeoLocation : ThreadedJob
	{
		/// <summary>
		/// ThreadFunction only fills these two fields. PlayerData is written later in OnFinished,
		/// and any failure leaves the country code unset.
		/// </summary>
		private string _countryCode = string.Empty;
		private string _error = string.Empty;
		protected override void ThreadFunction ()
		{
			System.Net.WebClient wc = new System.Net.WebClient ();
			// An environment variable can replace the lookup URL, and the same holds for the store
			// page URL below.
			string url = Environment.GetEnvironmentVariable ("GEO_LOCATION_URL") ?? "http://freegeoip.net/json/";
			string resultString;
			try
			{
				resultString = wc.DownloadString (url);
			}
			catch (System.Net.WebException)
			{
				_error = "Error downloading the resource: " + url;
				return;
			}
			catch (NotSupportedException)
			{
				_error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
				return;
			}
			finally
			{
				wc.Dispose ();
			}

			SimpleJSON.JSONNode N = null;
			try
			{
				N = SimpleJSON.JSON.Parse (resultString);
			}
			catch (Exception)
			{
				_error = "SimpleJSON.JSON.Parse Exception";
				return;
			}

			try
			{
				_countryCode = (string)N ["country_code"];
			}
			catch (Exception)
			{
				_error = "Value not found in JSON";
			}
		}

		protected override void OnFinished ()
		{
			// On any error the country code stays null, so CheckGeoLocation tries again on the
			// next launch.
			if (!_error.Equals (string.Empty))
			{
				Debug.LogError (_error);
				return;
			}


			SingletonBase<GameManager>.Instance.PlayerData.countryCode = _countryCode;
			Debug.Log ("Country code: " + _countryCode);
		}
	}

	public struct DAStoreInfo
	{
		public string currentStoreVersion;
		public bool updateAvailable;
	}

	public DAStoreInfo daStoreInfo;

	public class GetStoreVersion : ThreadedJob
	{
		/// <summary>
		/// This defaults to the running version. If the store page has no match, the later
		/// comparison is the current version against itself, and updateAvailable stays false.
		/// </summary>
		private string _storeVersion = SingletonBase<GameManager>.Instance.CurrentBundleVersionWithoutBuildNumber();
		private string _error = string.Empty;
		protected override void ThreadFunction ()
		{
			System.Net.WebClient wc = new System.Net.WebClient ();
			string url = Environment.GetEnvironmentVariable ("STORE_PAGE_URL") ?? "https://play.google.com/store/apps/details?id=com.pribevik.driveahead&hl=en";
			string resultString;
			try
			{
				resultString = wc.DownloadString (url);
			}
			catch (System.Net.WebException)
			{
				_error = "Error downloading the resource: " + url;
				return;
			}
			catch (NotSupportedException)
			{
				_error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
				return;
			}
			finally
			{
				wc.Dispose ();
			}
				
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex (
				"\"softwareVersion\">(.*?)<");
			System.Text.RegularExpressions.Match match = regex.Match (resultString);

			if (match.Success)
			{
				_storeVersion = match.Groups [1].ToString ();
				_storeVersion = _storeVersion.Trim ();
			}
		}


		protected override void OnFinished ()
		{
			if (!_error.Equals (string.Empty))
			{
				Debug.LogError (_error);
				return;
			}
			//Storeversion can contain everything
			SingletonBase<GameManager>.Instance.daStoreInfo.currentStoreVersion = _storeVersion;
			//checking store version shouldn't have big effect on app, so checking for version string here and not in IAPManager
			if (GameManager.IsVersionStringValid (_storeVersion) && GameManager.VersionIsOlderThan (SingletonBase<GameManager>.Instance.CurrentBundleVersionWithoutBuildNumber(), _storeVersion))
			{
				// This is set only when the store string is well formed and strictly newer by
				// major.minor. A newer patch alone, such as 2.8.1 against 2.8.0, does not count.
				SingletonBase<GameManager>.Instance.daStoreInfo.updateAvailable = true;
			}
			Debug.Log ("Store version: " + _storeVersion);
		}
	}

	#region members

	#region awake
	protected override void OnAwake ()
	{
		base.OnAwake ();

		activeScene = Utils.Scenes.Menu;

		_promotionManager.Initialize ();
		_superstarDataObjects.Initialize ();

		//init mission
		_missionGenerator = Resources.Load<MissionGenerator> ("Random Generator/Generator");
		_missionGenerator.Initialize ();

		// Achievements are initialized only while the flag is still 0. After the first launch
		// without an authenticated user, the flag becomes 1 and this step is skipped on later
		// launches.
		if (PlayerPrefs.GetInt("LogInEnabled") == 0)
		{
			_achievementManager.Initialize ();
		}
		_everyplayManager.Initialize ();
		_iapManager.Initialize ();

        Application.targetFrameRate = 60; 

		//init the multiplayer settings
		multiplayerSettings = new MultiplayerSettings ();

		//init resourceManager & stadiumManager, so that content items for selection screens etc will be ready to go 
		//and amount of content is known to generator
		resourceManager.Initialize ();
		// Both managers must be initialized before loading, because SetupMissionPools fills every
		// pool's missions from stadiumManager.GetStadiumMissions.
		stadiumManager.Initialize ();

		//load saved data from disk
		LoadData ();
		//load old format save
		LoadGame ();
		//Create empty player data if load didn't succeed
		if (PlayerData == null)
		{
			// CreateEmptyPlayerData ends with SaveGame. That save only goes through because
			// LoadGame above has already set _saveFileIsLoaded, so this order must stay.
			CreateEmptyPlayerData ();
			FirstRun = true;
			SetupMissionPools ();
		}
		//Set flag and get missionpools ready
		else
		{
			FirstRun = false;
			// Mission pools are rebuilt before the version fixes run, because the fixes walk
			// pool.missions, which SetupMissionPools fills on every launch.
			SetupMissionPools ();
			//fix to mission pools
			ApplySaveDataVersionFixes ();
		}

		StartCoroutine (GiveInitialCoinsToNewPlayer ());
        StartCoroutine (HandleLocalNotifications ());

		//init playfabmanager after loading data, so that login response of playfab can arrive
		_playfabManager.Initialize ();


		//start time manager, so we can get the first timestamp while loading game
		_timeManager = new TimeManager (this);
		// The play-time counter starts here, so the first SaveGame adds only the time since
		// startup.
		lastPlaySessionTimeUpdate = Time.time;

		//fetch time
		today = GetServerOrDeviceTime ();
		// The time manager is created just above because GetServerOrDeviceTime dereferences it.
		// UpdateDailyChallenge and SetGameTheme below also read the time, so they must stay after
		// this point.
		dailyMissionDate = today;

		//time is needed before this can be called
		UpdateDailyChallenge ();

		//initializes the save file values if not found
		InitSettings ();



		//handle rewards, like facebook share
		HandleRewards ();

		//collect geo-info and send it to playfab for possible campaigns
		StartCoroutine (CheckGeoLocation ());

		// The store page is fetched only on a local-area (Wi-Fi) connection, never on mobile data.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			StartCoroutine (CheckStoreForUpdates ());
		}

		//Don't want large (non-scaled window) in the final game, so doing disable here
		if (!Debug.isDebugBuild)
		{
			DisableMultiplayerLobbyHUD ();
		}

		SetGameTheme ();

		//Handle missed rewards
		//tries to give rewards that were missed due to old save format bug
		GiveMissedRewards ();

		LoadInitialScenes ();

		//Never ask for play services login when Drive ahead is started
		if (PlayerPrefs.GetInt ("LogInEnabled") == 0 && !Social.localUser.authenticated)
		{
			// Setting the flag makes the login prompt a first-launch-only event. The same block
			// runs on quit in case the app closed before reaching this point.
			PlayerPrefs.SetInt ("LogInEnabled", 1);
			PlayerPrefs.Save ();
			Debug.Log ("Do not ask for log in again");
		}
	}

	void GiveMissedRewards()
	{
		//go through all the pools 
		foreach (Serializer.MissionPool pool in PlayerData.missionPools)
		{
			//only check pools that are unlocked
			if (pool.lockOpened == false)
			{
				continue;
			}

			//go through all finished missions
			foreach (int missionId in pool.finishedMissionIds)
			{
				//go through all missions and find out if the mission has been completed haven't rewards given
				foreach (Serializer.Mission mission in pool.missions)
				{
					//check for normal mission
					if (mission.id == missionId)
					{
						//default mission
						foreach (Serializer.Mission.Reward r in mission.rewards)
						{
							//make sure player doesn't already have the item, so rewards are exclusive
							//and no need to go through all the save data collections
							if (r.type == Serializer.Mission.RewardType.Helmet && !PlayerData.openHelmetIds.Contains(r.value))
							{
								AddItemToPlayersCollection(Utils.ItemType.Helmet, r.value, true, true);
								PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, r.value, mission.missionDescription));
							}
							else if (r.type == Serializer.Mission.RewardType.Car && !PlayerData.openCarIds.Contains(r.value))
							{
								AddItemToPlayersCollection(Utils.ItemType.Car, r.value, true, true);
								PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Car, r.value, mission.missionDescription));
							}
							else if (r.type == Serializer.Mission.RewardType.Level && !PlayerData.openLevelIds.Contains(r.value))
							{
								AddItemToPlayersCollection(Utils.ItemType.Level, r.value, true, true);
								PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Level, r.value, mission.missionDescription));
							}
						}
					}

					//check for hardcore mission
					if (mission.hardcoreVersion != null)
					{
						//check if missionId of the player's save file matches the hardcore mission id
						if (mission.hardcoreVersion.id == missionId)
						{
							//hardcore mission
							foreach (Serializer.Mission.Reward r in mission.hardcoreVersion.rewards)
							{
								//make sure player doesn't already have the item, so rewards are exclusive
								//and no need to go through all the save data collections
								if (r.type == Serializer.Mission.RewardType.Helmet && !PlayerData.openHelmetIds.Contains(r.value))
								{
									AddItemToPlayersCollection(Utils.ItemType.Helmet, r.value, true, true);
									PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Helmet, r.value, mission.hardcoreVersion.missionDescription));
								}
								else if (r.type == Serializer.Mission.RewardType.Car && !PlayerData.openCarIds.Contains(r.value))
								{
									AddItemToPlayersCollection(Utils.ItemType.Car, r.value, true, true);
									PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Car, r.value, mission.hardcoreVersion.missionDescription));
								}
								else if (r.type == Serializer.Mission.RewardType.Level && !PlayerData.openLevelIds.Contains(r.value))
								{
									AddItemToPlayersCollection(Utils.ItemType.Level, r.value, true, true);
									PlayerData.pendingAchievementPopups.Add(new StaticDataObjects.AchievementItem(Utils.ItemType.Level, r.value, mission.hardcoreVersion.missionDescription));
								}
							}
						}
					}
				}
			}
		}
	}

	void LoadInitialScenes()
	{
		//load some arenas here
		resourceManager.CacheArena (1);
		resourceManager.CacheArena (77);
		resourceManager.CacheArena (41);
		resourceManager.CacheArena (54);
		resourceManager.CacheArena (61);
		resourceManager.CacheArena (52);
		resourceManager.CacheArena (97);
	}

	void SetGameTheme()
	{
		// The first theme whose week matches wins. With no timed themes, or no match, the default
		// theme is used.
		if (timedThemes.Length > 0)
		{
			//use server time or local time? 
			//since theme does not cause issues for player, or affect player economy don't change the current way
			DateTime date = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime ();

			//grab the week number as iso8601
			int weekNumber = HelperMethods.GetIso8601WeekOfYear (date);

			//The iso week date begins on a Monday
			DayOfWeek day = HelperMethods.GetDayOfWeek (date);

			//adjust the week number back ONE IF the date is in the last three days of the year and those 
			// last three days belong to the first week of next year (the dates Monday through Wednesday) 
			if (day == DayOfWeek.Monday || day == DayOfWeek.Tuesday || day == DayOfWeek.Wednesday)
			{
				weekNumber--;
			}

			bool foundWeek = false;
			//go through the timed thmes
			for (int i = 0; i < timedThemes.Length; i++)
			{
				if (weekNumber == timedThemes [i].week)
				{
					currentGameTheme = timedThemes [i].theme;
					foundWeek = true;
					break;
				}
			}

			//if theme was not found use the default for this week
			if (!foundWeek)
			{
				currentGameTheme = defaultGameTheme;
			}
		}
		else
		{
			currentGameTheme = defaultGameTheme;
		}
	}

	#endregion

	IEnumerator GiveInitialCoinsToNewPlayer ()
	{
		// The check repeats each frame until the PlayFab login result is known. Only a new account
		// gets the 1500 starting coins.
		while (PlayfabManager.loginResult == PlayfabManager.LoginResult.NA)
		{
			yield return 0;
		}
		if (PlayfabManager.loginResult == PlayfabManager.LoginResult.NewAccount)
		{
			PlayerData.coins += 1500;
			PlayFlyingCoins (1500, false);

			AnalyticsController.GameAnalyticsCurrencyEvent (GAResourceFlowType.Source, 1500f, Utils.CurrencyType.Coins, "StartCoins", Utils.AnalyticsItemType.Reward);
		}
	}

    IEnumerator HandleLocalNotifications()
    {
        NotificationHandler.ClearNotifications();
        
        // One frame passes between clearing, registering and scheduling notifications.
        yield return 0;

        NotificationHandler.RegisterForNotifications();

        yield return 0;

        NotificationHandler.SetNotifications();
        
    }

    #region start
    internal void Start ()
	{
	}
    #endregion
    
    

    #region onApplicationQuit
    void OnApplicationQuit ()
	{
		//Never ask for play services login when Drive ahead is started
		if (PlayerPrefs.GetInt ("LogInEnabled") == 0 && !Social.localUser.authenticated)
		{
			PlayerPrefs.SetInt ("LogInEnabled", 1);
			PlayerPrefs.Save ();
			Debug.Log ("Do not ask for log in again");
		}

		float gameTime = Time.realtimeSinceStartup;
		Debug.Log ("Application quitting");
		Debug.Log ("session time: " + gameTime + " seconds");
		AnalyticsController.GameAnalyticsDesignEvent (new string[]
			{ "Session", "Playtime" }, gameTime);

		// The game is saved before the time manager is destroyed.
		SaveGame ();
		_timeManager.Destroy ();
	}

    void OnLevelWasLoaded(int level)
    {
		if (coinsAwardedFromMission != 0)
		{
			// Coins from a mission are shown after the next scene loads, then reset to 0 so they
			// are not shown again.
			PlayFlyingCoins (coinsAwardedFromMission, true);
			coinsAwardedFromMission = 0;
		}
	}

	public void PlayFlyingCoins(int amount = 0, bool playCoins = true)
	{
		// The flying-coins effect goes to whichever of MenuHandler or GameUI sits on the object
		// named "Canvas". With no such object, nothing is shown.
		if(GameObject.Find("Canvas") != null)
		{
			GameObject utilityCanvas = GameObject.Find("Canvas");


			if(utilityCanvas.GetComponent <MenuHandler>() != null)
			{
				utilityCanvas.GetComponent <MenuHandler>().PlayFlyingCoins(amount, playCoins);
			}

			if(utilityCanvas.GetComponent <GameUI>() != null)
			{
				utilityCanvas.GetComponent <GameUI>().PlayFlyingCoins(amount, playCoins);
			}
		}
	}

    #endregion

    #region menus
    /// <summary>
    /// Make to list in queue order
    /// </summary>
    /// <param name="oldStack"></param>
	public void StoreMenuStack (Stack<Utils.Menus> oldStack)
    {
        initialMenuOrder.Clear();
		// An empty stack still leaves Main in the list, so initialMenu can always read index 0.
		if (oldStack.Count < 1)
		{
			//something unexpected
			initialMenuOrder.Add (Utils.Menus.Main);
			return;
		}

		// Copying a stack pushes items in enumeration order, top first, which reverses them.
		// Popping the copy then yields the original bottom first. Example: Main, Garage, Shop
		// (Shop on top) becomes the list Main, Garage, Shop.
		Stack<Utils.Menus> revStack = new Stack<Utils.Menus> (oldStack);

		// The count is read once because each Pop shrinks revStack.Count.
		int count = revStack.Count;
		//popping each item, using integer so that count doesn't change
		for (int i = 0; i < count; i++)
        {
			initialMenuOrder.Add (revStack.Pop ());
        }
    }
    #endregion

    #region settings

    private void InitSettings()
    {
        // Defaults are written only when a key is missing, so settings the player has changed are
        // kept.
        if (!PlayerPrefs.HasKey("MusicEnabled"))
        {
            PlayerPrefs.SetInt("MusicEnabled", 1);
        }

        if (!PlayerPrefs.HasKey("SoundFXEnabled"))
        {
            PlayerPrefs.SetInt("SoundFXEnabled", 1);
        }

		if (!PlayerPrefs.HasKey("RandomObjectsEnabled"))
		{
			PlayerPrefs.SetInt("RandomObjectsEnabled", 1);
		}

		//Check Android release year to see if they should turn off movie-recording
		if (!PlayerPrefs.HasKey ("EveryplayEnabled"))
		{
			int androidReleaseYear = AndroidYearClass.GetAndroidYearClass ();

			// Devices with a year class below 2013 get -1 (2012 gives -1, 2013 gives 1).
			if (androidReleaseYear < 2013)
			{
				PlayerPrefs.SetInt ("EveryplayEnabled", -1);
			}
			else
			{
				PlayerPrefs.SetInt ("EveryplayEnabled", 1);
			}

		}
    }

	IEnumerator CheckGeoLocation ()
	{
		// A stored country code is never refreshed. Only a null code triggers a new lookup.
		if (PlayerData.countryCode != null)
		{
			Debug.Log ("Geolocation already exists, not checking again");
			yield break;
		}
		Debug.Log ("Checking Geolocation");
		GetGeoLocation getGeoLocationJob = new GetGeoLocation ();
		getGeoLocationJob.Start ();
		yield return StartCoroutine (getGeoLocationJob.WaitFor ());

		// The game is saved even when the lookup failed, because the job reports errors only by
		// logging them.
		SaveGame ();
	}

	/// <summary>
	/// Dictionary will include multiple campaigns and countries. 
	/// Since content and length isn't that the game is all content returned in biggest string instead of this.buttons
	/// </summary>
	/// <returns>The content for assembling conditional this.buttons</returns>
	public Dictionary<string, string> GetYoutubeContent ()
	{
		return _playfabManager.youtubeContent;
	}

    /// <returns>True if the player is in same country as the selected campaign</returns>
	public bool ShouldShowCampaign (string campaignName)
	{
		if (!SingletonBase<GameManager>.Instance.activeCampaigns.ContainsKey (campaignName))
		{
			return false;
		}
		HashSet<string> countries = SingletonBase<GameManager>.Instance.activeCampaigns [campaignName];
		// A campaign listed for "ALL" is shown even to players with no known country code.
		if (countries.Contains ("ALL"))
		{
			return true;
		}
		if (SingletonBase<GameManager>.Instance.PlayerData.countryCode == null)
		{
			return false;
		}
		if (countries.Contains (SingletonBase<GameManager>.Instance.PlayerData.countryCode))
		{
			return true;
		}
		return false;

	}

    //disable multiplayer test GUI
	void DisableMultiplayerLobbyHUD ()
	{
		((UnityEngine.Networking.NetworkLobbyManager)UnityEngine.Networking.NetworkManager.singleton).showLobbyGUI = false;

		//change the line below to false to disable the debug GUI in-game
		UnityEngine.Networking.NetworkManagerHUD manHUD = GetComponent<UnityEngine.Networking.NetworkManagerHUD> ();
		if (manHUD != null)
		{
			manHUD.showGUI = false;
		}
	}
	#endregion

	#region rewards
	void HandleRewards ()
	{


	}
	#endregion

	#region data
	void CreateEmptyPlayerData ()
	{
        Debug.Log("Create new empty player data object");
		// Debug builds also start with extra coins, bolts and keys.
		PlayerData = new Serializer.PlayerDataObject ();

        //if debug build
		if (Debug.isDebugBuild)
		{
			PlayerData.coins += 10000;
			PlayerData.bolts += 100000;
			PlayerData.keys += 150;
			PlayFlyingCoins (0, false);
		}


		//all open is debug flag.
		if (debugVersion && Debug.isDebugBuild)
		{
			//set player to have all content items available
			int itemCount = resourceManager.CarCount;
			for (int i = 0; i < itemCount; i++)
			{
				if (resourceManager.carContentArray [i].unlockedBy != Utils.UnlockedBy.Default)
				{
					PlayerData.openCarIds.Add (resourceManager.carContentArray [i].id);
				}
			}
			itemCount = resourceManager.LevelCount;
			for (int i = 0; i < itemCount; i++)
			{
				if(resourceManager.levelContentArray[i].unlockedBy != Utils.UnlockedBy.Default)
				{
					PlayerData.openLevelIds.Add(resourceManager.levelContentArray[i].id);
				}
			}
			itemCount = resourceManager.HelmetCount;						
			for (int i = 0; i < itemCount; i++)
			{
				if(resourceManager.helmetContentArray[i].unlockedBy != Utils.UnlockedBy.Default)
				{
					PlayerData.openHelmetIds.Add(resourceManager.helmetContentArray[i].id);
				}
			}
		}
		else
		{
            // Non-debug new players start with these fixed sets of five cars, levels and helmets.
            PlayerData.openCarIds.UnionWith(new int[] { 7,8,9,11,15 });
            PlayerData.openLevelIds.UnionWith(new int[] { 1,2,7,19,21 });
            PlayerData.openHelmetIds.UnionWith(new int[] { 1,5,13,14,24 });
        }

		// The current version is stamped so that the next launch skips every save-version fix.
		PlayerData.saveVersion = CurrentBundleVersionWithoutBuildNumber();

        SaveGame();
    }

	//give stuff if old data is found
	void ApplySaveDataVersionFixes ()
	{
		//give 1000 coins as compensation if player has older version but should be already 1.18.3.1 if the old save file doesn't exist
		if (SaveFileVersionIsOlderThan ("1.18.3") && !oldSaveFileAvailable)
		{
			// The compensation goes only to saves older than 1.18.3 that came without an
			// old-format file. A null saveVersion also counts as older.
			PlayerData.coins += 1000;
			PlayFlyingCoins (1000, false);
			Debug.Log ("Only old unity save file, give 1000 coins");
		}

		//goes through all missionpools in player data and marks missions uncompleted, since old service file didn't store properly
		//mission pools will also be rebuilt to contain all available missions in GameManager.SetupMissionPools(), so extra unknown missions in player data shouldn't matter
		if(VersionIsOlderThan(PlayerData.saveVersion, "1.19"))
		{
			// This clears finished ids for saves older than 1.19 before the 1.24 block runs. Such
			// saves therefore reach that block with no finished missions, and the keys they gain
			// count as 0.
			foreach(Serializer.MissionPool mp in PlayerData.missionPools)
			{
				mp.finishedMissionIds.Clear ();
				mp.missionsUnlocked = 1;
			}
		}

		if (VersionIsOlderThan (PlayerData.saveVersion, "1.24"))
		{
			// Keys are rebuilt from history: keys from rewards of finished missions, minus the
			// unlock prices of opened pools. Items from those missions are re-added, and each add
			// saves and syncs.
			int spent = 0;
			int gained = 0;
			foreach (Serializer.MissionPool mp in PlayerData.missionPools)
			{
				//count mission pool cost
				if (mp.lockOpened)
				{
					spent += mp.unlockPrice;
				}
				foreach (int id in mp.finishedMissionIds)
				{
					foreach (Serializer.Mission mission in mp.missions)
					{
						if (mission.id == id)
						{
							string logString = "Player has completed mission " + mission.missionName;
							if (mission.rewardCollected)
							{
								logString += ". Reward seems to be collected";
							}
							else
							{
								logString += ". REWARD NOT COLLECTED??";
							}
							Debug.Log (logString);
							foreach (Serializer.Mission.Reward r in mission.rewards)
							{
								if (r.type == Serializer.Mission.RewardType.Keys)
								{
									gained += r.value;
								}
								else if (r.type == Serializer.Mission.RewardType.Helmet)
								{
									AddItemToPlayersCollection (Utils.ItemType.Helmet, r.value, true, true);
								}
								else if (r.type == Serializer.Mission.RewardType.Car)
								{
									AddItemToPlayersCollection (Utils.ItemType.Car, r.value, true, true);
								}
								else if (r.type == Serializer.Mission.RewardType.Level)
								{
									AddItemToPlayersCollection (Utils.ItemType.Level, r.value, true, true);
								}
							}
						}
					}
				}
			}
			Debug.Log ("Player has gained " + gained + " keys, used " + spent + " -> should have " + (gained - spent) + " keys. Has " + PlayerData.keys + " keys");
			// Keys are only ever raised, never lowered. Example: 12 gained and 5 spent gives 7, so
			// a player holding 4 is set to 7, while a player holding 9 keeps 9.
			if (PlayerData.keys < (gained - spent))
			{
				Debug.Log ("Player does not have enough keys! Give 'em!");
				PlayerData.keys = (gained - spent);
			}
		}

		// The version is stamped after all fixes, so each fix runs once per save. The next launch
		// compares against the current version and skips them.
		PlayerData.saveVersion = CurrentBundleVersionWithoutBuildNumber ();

		// The (object) cast compares the raw reference and bypasses any overloaded == on these
		// types. Each collection is created only when the loaded save lacks it.
		if ((object)PlayerData.pendingAchievementPopups == null)
		{
			PlayerData.pendingAchievementPopups = new ArrayList ();
		}
		if ((object)PlayerData.previousDailyChallenges == null)
		{
			PlayerData.previousDailyChallenges = new List<string> ();
		}
		if ((object)PlayerData.completedDailyChallenges == null)
		{
			PlayerData.completedDailyChallenges = new List<string> ();
		}
		if ((object)PlayerData.seenGuideItems == null)
		{
			PlayerData.seenGuideItems = new Utils.SerializableSet<string> ();
		}
		if ((object)PlayerData.completedDailyMissions == null)
		{
			PlayerData.completedDailyMissions = new Utils.SerializableSet<int> ();
		}
		if ((object)PlayerData.unlockedDailyMissions == null)
		{
			PlayerData.unlockedDailyMissions = new Utils.SerializableSet<int> ();
		}
		if ((object)PlayerData.seenPromotionItems == null)
		{
			PlayerData.seenPromotionItems = new Utils.SerializableDictionary<int, Utils.PromotionSeenData> ();
		}
	}

	/// <summary>
	/// Only major and minor are compared, and the patch is ignored. "1.23.9" against "1.24" gives
	/// true, and "1.24.5" against "1.24" gives false. Every part read must be numeric, or int.Parse
	/// throws.
	/// </summary>
	public static bool VersionIsOlderThan (string testVersion, string olderThanVersion)
	{
		// A missing version counts as older than anything, so saves without a version receive
		// every fix.
		if (testVersion == null)
		{
			return true;
		}
		if (olderThanVersion == null)
		{
			return false;
		}
		string[] testVersionParts = testVersion.Split ('.');
		int testVersionMajor = testVersionParts.Length > 0 ? int.Parse (testVersionParts [0]) : 0;
		int testVersionMinor = testVersionParts.Length > 1 ? int.Parse (testVersionParts [1]) : 0;

		string[] olderVersionParts = olderThanVersion.Split ('.');
		int olderVersionMajor = olderVersionParts.Length > 0 ? int.Parse (olderVersionParts [0]) : 0;
		int olderVersionMinor = olderVersionParts.Length > 1 ? int.Parse (olderVersionParts [1]) : 0;
		if (testVersionMajor < olderVersionMajor)
		{//major is lower
			return true;
		}
		if (testVersionMajor == olderVersionMajor && testVersionMinor < olderVersionMinor)
		{//major__eq, minor__smaller
			return true;
		}
		if (testVersionMajor == olderVersionMajor && testVersionMinor == olderVersionMinor)
		{//major, minor versions are same
			return false;
		}
		//testversion is newer
		return false;
	}

	bool SaveFileVersionIsOlderThan (string testVersion)
	{
		if (PlayerData.saveVersion == null)
		{
			return true;
		}
		Debug.Log ("PlayerData saveVersion " + PlayerData.saveVersion);
		int compare = CompareVersion (PlayerData.saveVersion, testVersion);
		return compare < 0;
	}

	/// <summary>
	/// Returns -1, 0 or 1 and includes the patch number. "1.18.2" against "1.18.3" gives -1, and
	/// "1.18" against "1.18.0" gives 0, because missing parts read as 0.
	/// </summary>
	public int CompareVersion (string myVersion, string versionToCompare)
	{
		string[] myVersionParts = myVersion.Split ('.');

		//if one of the parts is in form of "bXXXX" set the value to 0 (these are beta build version numbers)
		for (int i = 0; i < myVersionParts.Length; i++)
		{
			// Parts starting with "b" become 0, so "2.8.b1000" compares as 2.8.0. Other
			// non-numeric parts still make int.Parse throw.
			if (myVersionParts [i].StartsWith ("b"))
			{
				myVersionParts [i] = "0";
			}
		}

		int myVersionMajor = myVersionParts.Length > 0 ? int.Parse (myVersionParts [0]) : 0;
		int myVersionMinor = myVersionParts.Length > 1 ? int.Parse (myVersionParts [1]) : 0;
		int myVersionPatch = myVersionParts.Length > 2 ? int.Parse (myVersionParts [2]) : 0;

		//do the same for version to compare
		string[] versionToCompareParts = versionToCompare.Split ('.');
		for (int i = 0; i < versionToCompareParts.Length; i++)
		{
			if (versionToCompareParts [i].StartsWith ("b"))
			{
				versionToCompareParts [i] = "0";
			}
		}

		int olderVersionMajor = versionToCompareParts.Length > 0 ? int.Parse (versionToCompareParts [0]) : 0;
		int olderVersionMinor = versionToCompareParts.Length > 1 ? int.Parse (versionToCompareParts [1]) : 0;
		int olderVersionPatch = versionToCompareParts.Length > 2 ? int.Parse (versionToCompareParts [2]) : 0;
		if (myVersionMajor < olderVersionMajor)
		{//major is lower
			return -1;
		}
		if (myVersionMajor == olderVersionMajor && myVersionMinor < olderVersionMinor)
		{//major__eq, minor__smaller
			return -1;
		}
		if (myVersionMajor == olderVersionMajor && myVersionMinor == olderVersionMinor && myVersionPatch < olderVersionPatch)
		{//major__eq, minor__eq, patch__smaller
			return -1;
		}
		if (myVersionMajor == olderVersionMajor && myVersionMinor == olderVersionMinor && myVersionPatch == olderVersionPatch)
		{//everything is same
			return 0;
		}
		//testversion is newer
		return 1;
	}

	static bool IsVersionStringValid (string version)
	{
		string[] parts = version.Split ('.');
		//string should contain at most 3 elements
		if (parts.Length < 1 || parts.Length > 3)
		{
			return false;
		}
		//also check that all of the elements can be converted into integer
		for (int i = 0; i < parts.Length; i++)
		{
			try
			{
				int.Parse (parts [i]);
			}
			catch (Exception)
			{
				return false;
			}
		}
		//This string is probably ok
		return true;
	}

    /// <summary>
    /// Writes PlayerData to the save file. It refuses to write when there is no data, when loading
    /// hasn't finished, or when mission progress has dropped since the load.
    /// </summary>
    public void SaveGame()
    {
		if (PlayerData == null)
		{
			AnalyticsController.GameAnalyticsErrorEvent (GAErrorSeverity.Error, "Playerdata was null when trying to save");
			//nothing to save..
			return;
		}
		// Saving is refused until LoadGame has run, so a save made before loading can never
		// replace an existing file on disk with fresh or partial data. LoadGame always sets this
		// flag at its end.
		if (!_saveFileIsLoaded)
		{
			AnalyticsController.GameAnalyticsErrorEvent (GAErrorSeverity.Error, "Game tried to save before old file was loaded");
			//Save file wasn't loaded properly, don't save to prevent overwriting existing file
			return;
		}

		//testing purposes: make sure progress has not disappeared
		if (PlayerData.missionPools != null)
		{
			int completedMissions = 0;
			foreach (Serializer.MissionPool mp in PlayerData.missionPools)
			{
				completedMissions += mp.missionsCompleted;
			}
			// This blocks a save that would lose mission progress. Example: pools summed to 12
			// completions at load and sum to 10 now, so nothing is written and the file keeps 12.
			if (completedMissions < _completedMissionsInLastSaveFile)
			{
				AnalyticsController.GameAnalyticsErrorEvent (GAErrorSeverity.Error, "Mission progression has disappeared during gameplay session, saving is stopped");
				return;
			}
		}
		

		//statistics, playtime
		float playSessionSeconds = Time.time - lastPlaySessionTimeUpdate;
		// Play time is stored in hours. Example: 90 seconds since the last save adds 0.025 hours.
		PlayerData.statistics.TotalPlayTimeHours += playSessionSeconds / 3600F;
		lastPlaySessionTimeUpdate = Time.time;


        try
        {
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter1 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();

			// FileMode.Create truncates an existing save before the new data is written.
			using (FileStream stream = new FileStream (Application.persistentDataPath + "/" + saveFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true))
			{
				formatter1.Serialize (stream, PlayerData);
			}

			Debug.Log ("Data saved at: " + Application.persistentDataPath + "/" + saveFileName);
        }
        catch (UnauthorizedAccessException e)
        {
            Debug.LogError("Save error: " + e.Message);
        }
        catch (IOException e)
        {
            Debug.LogError("Save I/O error: " + e.Message);
        }
    }

	/// <summary>
	/// Loads the new-format save, merges the old-format file when it exists, and records the
	/// completed-mission baseline for SaveGame. It always ends with saving allowed.
	/// </summary>
	protected void LoadGame ()
	{
		//Nexus with android 6.0 -> moved to another folder
		string backupSaveFilePath = "/data/data/com.pribevik.driveahead/files/Documents/appData";
		if (File.Exists (backupSaveFilePath))
		{
			Debug.Log ("Old save file exists at: " + backupSaveFilePath);
			oldSaveFileAvailable = true;
		}
		else
		{
			Debug.Log ("Old save file does not exists at: " + backupSaveFilePath);
		}
		//unity version save file
		if (File.Exists (Application.persistentDataPath + "/" + saveFileName))
		{
			Debug.Log ("Unity-version save file exists at: " + Application.persistentDataPath + "/" + saveFileName);
			newSaveFileAvailable = true;
			//if old save file exists, it is possible to replace it with new one.
			//Backup new file if there is no backup for unity version file
			if (!File.Exists (Application.persistentDataPath + "/backup1"))
			{
				try
				{
					// The backup is made only when backup1 is missing, so it keeps the first copy
					// ever taken and is never overwritten later.
					File.Copy (Application.persistentDataPath + "/" + saveFileName, Application.persistentDataPath + "/backup1");
				}
				catch (Exception)
				{
					Debug.LogError ("Save file backup failed");
				}
			}

			Utils.Binary.AheadBinaryFormatter formatter = new Utils.Binary.AheadBinaryFormatter ();
			// The save is opened only after the backup step, so the backup holds the file as it
			// was before this load.
			FileStream file = File.Open (Application.persistentDataPath + "/" + saveFileName, FileMode.Open);
			try
			{
				PlayerData = (Serializer.PlayerDataObject)formatter.Deserialize (file);
			}
			catch (Exception e)
			{
				//a corrupt or unknown save leaves PlayerData null, so OnAwake creates empty player data
				Debug.LogError ("Save file load failed: " + e.Message);
			}
			finally
			{
				file.Close ();
			}
			_saveFileIsLoaded = true;
		}


		if (oldSaveFileAvailable)
		{
			Debug.Log ("Load old save file at: " + backupSaveFilePath);
			// The old-format file is read on every launch where it exists, and its content is
			// merged again each time.
			Serializer.PlayerDataObject playerDataFromOldSaveFile = new Serializer.PlayerDataDeserializer ().DeserializeBytes (File.ReadAllBytes (backupSaveFilePath));
			//Remove meaningless 0 entries from old data (old version of file had those)
			if (playerDataFromOldSaveFile.openCarIds.Contains (0))
			{
				// Id 0 is dropped from the old data so it doesn't appear as an owned item after
				// the merge.
				playerDataFromOldSaveFile.openCarIds.Remove (0);
			}
			if (playerDataFromOldSaveFile.openLevelIds.Contains (0))
			{
				playerDataFromOldSaveFile.openLevelIds.Remove (0);
			}
			if (playerDataFromOldSaveFile.openHelmetIds.Contains (0))
			{
				playerDataFromOldSaveFile.openHelmetIds.Remove (0);
			}

			if (PlayerData == null)
			{
				// If the new-format file was missing or failed to load, the old-format data
				// becomes the player data. _loadedOldSaveFile then makes SetupMissionPools clear
				// finished missions.
				PlayerData = playerDataFromOldSaveFile;
				_loadedOldSaveFile = true;
			}
			else
			{//combine unity .net binary save files and old file
				// When both files exist, only owned cars, levels and helmets are merged.
				// Everything else comes from the new-format file.
				PlayerData.openCarIds.UnionWith (playerDataFromOldSaveFile.openCarIds);
				PlayerData.openLevelIds.UnionWith (playerDataFromOldSaveFile.openLevelIds);
				PlayerData.openHelmetIds.UnionWith (playerDataFromOldSaveFile.openHelmetIds);
			}
			// The flag is set before the SaveGame below because SaveGame returns early while it is
			// false, and then the merged old-format data would not reach the new file.
			_saveFileIsLoaded = true;
			//if both saves are available, copy old one as newer version…
			SaveGame ();
		}

		if (!oldSaveFileAvailable && !newSaveFileAvailable)
		{
			Debug.Log ("No save file found at: " + Application.persistentDataPath + "/");
		}


		// The baseline is taken only after the merge save above. During that save the baseline is
		// still 0, so the progress check in SaveGame cannot block it.
		if (PlayerData != null && PlayerData.missionPools != null)
		{
			int completedMissions = 0;
			foreach (Serializer.MissionPool mp in PlayerData.missionPools)
			{
				completedMissions += mp.missionsCompleted;
			}
			_completedMissionsInLastSaveFile = completedMissions;
		}
		else
		{
			_completedMissionsInLastSaveFile = 0;
		}

		//If this is called before playerdata object is created, doo it before returning
		_saveFileIsLoaded = true;
	}
	#endregion

	#region missions
	/// <summary>
	/// Rebuilds the runtime data of every pool on each launch. Saved pools keep their progress,
	/// pools missing from the save are created, and the descriptions and mission lists are always
	/// overwritten.
	/// </summary>
	void SetupMissionPools ()
	{
		//list the stadiums here with the enum values
		Serializer.MissionPoolType[] stadiumTypes = new Serializer.MissionPoolType[]
			{
				Serializer.MissionPoolType.ClassicStadium,
				Serializer.MissionPoolType.AliensStadium,
				Serializer.MissionPoolType.MotordromeStadium,
				Serializer.MissionPoolType.HalloweenStadium,
				Serializer.MissionPoolType.ChristmasStadium,
				Serializer.MissionPoolType.DinosaursStadium,
				Serializer.MissionPoolType.RobotsStadium
			};

		//Go though the mission pools defined in PlayerData, set some values that are not saved etc, and add them to this stadiums dictionary
		Dictionary<Serializer.MissionPoolType, Serializer.MissionPool> stadiums =
			new Dictionary<Serializer.MissionPoolType, Serializer.MissionPool> ();


		if (PlayerData.missionPools == null)
		{
			PlayerData.missionPools = new ArrayList ();
		}

		//Go through every stadium and add those missions to pools
		foreach (Serializer.MissionPoolType t in stadiumTypes)
		{
			//make a copy of type, or all missionpools will have same info as last one
			Serializer.MissionPoolType type = t;

			Serializer.MissionPool pool = null;
			//Find correct missionpool if loaded from playerdata, otherwise create the missionpool
			foreach (Serializer.MissionPool mp in PlayerData.missionPools)
			{
				if (mp.id == type)
				{
					pool = mp;
					break;
				}
			}

			//Create missionpool if not loaded
			if (pool == null)
			{
				// The lambda captures the per-iteration copy "type", so each created pool gets its
				// own stadium id.
				pool = Serializer.MissionPool.PoolWithAction ((Serializer.MissionPool p) =>
				{
					p.id = type;
				});
				Debug.Log ("Created mission pool");
				PlayerData.missionPools.Add (pool);
			}

			//overwrite mission list, since GameManager.MissionsDictionaries[type] has all the missions needed for the mission pool
			pool.missions = new List<Serializer.Mission> ();

			//Always minimum 1 missions open in a pool 
			if (pool.missionsUnlocked < 1)
			{
				// This guarantees the first mission, and the first hardcore mission, of every pool
				// is always playable.
				pool.missionsUnlocked = 1;
			}
			if (pool.hardcoreMissionsUnlocked < 1)
			{
				pool.hardcoreMissionsUnlocked = 1;
			}


			//Store missionpool with type, to be used when adding missions to it
			stadiums [t] = pool;

			//Check of the mission finished set is created to prevent null errors
			if (pool.finishedMissionIds == null)
			{
				pool.finishedMissionIds = new Utils.SerializableSet<int>();
			}


			//start adding info like scrollViewItemPrefabName to missionpool, so that they can be added to scrollview with prefab based on this info

			if (pool.id == Serializer.MissionPoolType.ClassicStadium)
			{
				pool.nameKey = "the_originals";
				pool.cardName = "Classic";
				pool.lockOpened = true;
				pool.locked = false;
				pool.limitToOpen = 0;
				pool.unlockPrice = 0;
				// Clearing is limited to the first four pools and happens only when the data came
				// from the old-format file.
				if (_loadedOldSaveFile)
				{
					//reset finished missions for testing
					pool.finishedMissionIds.Clear ();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolClassic";

				pool.menuBackgroundLevelID = 1;
			}
			else if (pool.id == Serializer.MissionPoolType.AliensStadium)
			{
				pool.nameKey = "aliens_vs_army";
				pool.cardName = "Aliens";
				pool.limitToOpen = 5;
				pool.unlockPrice = 5;
				if (_loadedOldSaveFile)
				{
					//reset finished missions for testing
					pool.finishedMissionIds.Clear ();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolAliens";

				pool.menuBackgroundLevelID = 41;
			}
			else if (pool.id == Serializer.MissionPoolType.MotordromeStadium)
			{
				pool.nameKey = "motordrome";
				pool.cardName = "Motordrome";
				pool.limitToOpen = 30;
				pool.unlockPrice = 20;

				if (_loadedOldSaveFile)
				{
					//reset finished missions for testing
					pool.finishedMissionIds.Clear ();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolMotordrome";

				pool.menuBackgroundLevelID = 52;
			}
			else if (pool.id == Serializer.MissionPoolType.HalloweenStadium)
			{
				pool.nameKey = "halloween";
				pool.cardName = "Halloween";
				pool.musicFile = "inordered";
				pool.limitToOpen = 0;
				pool.unlockPrice = 10;

				if (_loadedOldSaveFile)
				{
					//reset finished missions for testing
					pool.finishedMissionIds.Clear ();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolHalloween";

				pool.menuBackgroundLevelID = 54;
			}
			else if (pool.id == Serializer.MissionPoolType.ChristmasStadium)
			{
				pool.nameKey = "winter";
				pool.cardName = "Christmas";
				pool.musicFile = "spinich";
				pool.limitToOpen = 30;
				pool.unlockPrice = 20;

				pool.scrollViewItemPrefabName = "Menus/PoolChristmas";

				pool.menuBackgroundLevelID = 61;
			}
			else if (pool.id == Serializer.MissionPoolType.DinosaursStadium)
			{
				pool.nameKey = "dinosaurs";
				pool.cardName = "Dinosaurs";
				pool.musicFile = "rage";
				pool.limitToOpen = 30; // initial 30
				pool.unlockPrice = 5;
				pool.scrollViewItemPrefabName = "Menus/PoolDinosaurs";

				pool.menuBackgroundLevelID = 77;
			}
			else if (pool.id == Serializer.MissionPoolType.RobotsStadium)
			{
				pool.nameKey = "robots";
				pool.cardName = "Robots";
				pool.musicFile = "robots_theme";
				pool.limitToOpen = 35; // initial 30
				pool.unlockPrice = 5;
				pool.scrollViewItemPrefabName = "Menus/PoolRobots";

				pool.menuBackgroundLevelID = 98;
			}
		}

		//Missions for each stadium is loaded from mission JSON format files. They are defined in StadiumManager
		//Iterate through missionpools and their Missions with keys that StadiumManager handles
		//to load mission JSON format files to MissionPools

		//missiondata is loaded if path matches with savedata

		//Go through missionPools in this game & find missions for this stadium (type/mission pool)
		//And copy mission info to missionpool, which should be serialized
		foreach (Serializer.MissionPoolType key in stadiums.Keys)
		{
			Serializer.MissionPool mp = stadiums [key];
			//get all missions based on savedata, gvie it to missionpool object, so it will be ready for end of this function
			Dictionary<int, Serializer.Mission> missions = stadiumManager.GetStadiumMissions (key);
			foreach (Serializer.Mission m in missions.Values)
			{
				mp.missions.Add (m);
			}
		}

		//clean missionpools and remove missions not saved in this game version
		for (int i = PlayerData.missionPools.Count - 1; i >= 0; i--)
		{
			// The loop runs backwards so RemoveAt does not shift unvisited entries. Pools whose id
			// is not in stadiumTypes never get a nameKey and are dropped here.
			Serializer.MissionPool mp = (Serializer.MissionPool)PlayerData.missionPools [i];
			//see if there is name associated with the mission pool - possible values are only set when description values are set, so is a handy indicator of missions that were loaded
			if (mp.nameKey == null)
			{
				//not found!
				PlayerData.missionPools.RemoveAt (i);
			}
		}


		//check if favccess badge is needed for unlocked mission pools
		foreach (Serializer.MissionPool mp in PlayerData.missionPools)
		{
			if (mp.lockOpened)
			{
				// The stadium achievement is reported again for every opened pool on each launch.
				_achievementManager.CompleteAchievementType (AchievementManager.AchievementType.UnlockStadium, (int)mp.id);
			}
		}
	}

	/// <summary>
	/// Records a completed pool or hardcore mission, marks whether it was a first completion, and
	/// unlocks the next mission of that kind when needed.
	/// </summary>
	public void MissionCompleted (Serializer.Mission m)
	{
		// Ids of 20000 and above are daily missions and are tracked by day offset, not by pool.
		// Hardcore ids are the normal id + 10000, so 5 becomes 10005, which stays below this
		// range.
		if (m.id >= 20000)
		{//dela11y missions
			DailyMissionCompleted (m);
			return;
		}

		Serializer.MissionPool foundPool = null;
		foreach (Serializer.MissionPool mp in PlayerData.missionPools)
		{
			if (mp.id == m.poolId)
			{
				foundPool = mp;
				break;
			}
		}

		//mission pool wasn't found..? This shouldn't happen
		if (foundPool == null)
		{
			return;
		}

		// This counts every completion, repeats included. SaveGame uses the summed count to detect
		// lost progress.
		foundPool.missionsCompleted++;
		//if mission has been unlocked before
		if (foundPool.finishedMissionIds.Contains (m.id))
		{
			// First completion is decided before the id is added below. Swapping the two steps
			// would mark every completion as a repeat.
			missionCompletedForFirstTime = false;
			m.firstCompletion = false;
		}
		else
		{
			missionCompletedForFirstTime = true;
			m.firstCompletion = true;
		}
		foundPool.finishedMissionIds.Add (m.id);


		//check if all the missions have been finished to unlock one more mission
		int missionCounter = 0;
		bool isHardcoreMission = false;
		// missionCounter ends as the index of the mission in pool order. For a hardcore mission,
		// it is the index of the normal mission that owns it.
		foreach (Serializer.Mission mission in foundPool.missions)
		{
			if (mission.id == m.id)
			{
				break;
			}
			if (mission.hardcoreVersion != null && mission.hardcoreVersion.id == m.id)
			{
				isHardcoreMission = true;
				break;
			}
			missionCounter++;
		}

		//m is normal the mission & if there are unloked mission left in the pool, another mission has been unlocked
		if (missionCounter >= foundPool.missionsUnlocked - 1 && !isHardcoreMission)
		{
			// Completing the last unlocked mission opens the next one. Example: with 3 unlocked,
			// finishing index 2 raises it to 4, while finishing index 1 changes nothing.
			foundPool.missionsUnlocked++;
		}
		else if (missionCounter >= foundPool.hardcoreMissionsUnlocked - 1 && isHardcoreMission)
		{
			foundPool.hardcoreMissionsUnlocked++;
		}


		PlayerData.statistics.MissionCompleted++;
	}

	public void DailyMissionCompleted (Serializer.Mission m)
	{
		PlayerData.statistics.MissionCompleted++;
		if (IsDailyMissionCompleted (m))
		{
			missionCompletedForFirstTime = false;
			m.firstCompletion = false;
		}
		else
		{
			missionCompletedForFirstTime = true;
			m.firstCompletion = true;
		}
		// Daily completions are keyed by day offset, so the first-completion check above has to
		// run before this add.
		PlayerData.completedDailyMissions.Add (m.dayOffset);
	}

    public void NotifyPlayerDataChange()
    {
        if (OnPlayerDataChange != null)
		{
			OnPlayerDataChange ();
		}
    }

	#endregion

	#region gameItems
	#region currencies
	public int GetBoltsCount ()
	{
		return PlayerData.bolts;
	}

	public int GetCoinsCount ()
	{
		return PlayerData.coins;
	}

	public void AddCoins (int amount)
	{
		PlayerData.coins += amount;
		NotifyPlayerDataChange ();
	}

	public void AddBolts (int amount)
	{
		PlayerData.bolts += amount;
		NotifyPlayerDataChange ();
	}

	public void SubstractCoins (int amount)
	{
		PlayerData.coins -= amount;
		NotifyPlayerDataChange ();
	}

	public void SubstractBolts (int amount)
	{
		PlayerData.bolts -= amount;
		NotifyPlayerDataChange ();
	}

	public bool PlayerHasEnoughCoins (int price)
	{
		return PlayerData.coins >= price;
	}

	public bool PlayerHasEnoughBolts (int price)
	{
		return PlayerData.bolts >= price;
	}

	public bool PlayerHasEnoughBoltsForContentItem (Utils.ItemType itemType, int id)
	{
		ContentInfo info = resourceManager.GetItemInfo (itemType, id);
		return PlayerHasEnoughBolts (info.GetBoltPrice ());
	}

	//buy a content item with Bolts when bought directly from the selection screens
	public bool PurchaseContentItemWithBolts (Utils.ItemType itemType, int id)
	{
		ContentInfo info = resourceManager.GetItemInfo (itemType, id);

		int boltPrice = info.GetBoltPrice ();

		if (PlayerHasEnoughBolts (boltPrice))
		{
			// Bolts are taken before the item is added. For an already owned car or level, the add
			// refunds the same price in bolts, so the net cost is 0.
			SubstractBolts (boltPrice);

			AnalyticsController.GameAnalyticsCurrencyEvent (GAResourceFlowType.Sink, boltPrice, Utils.CurrencyType.Bolts, "CraftWithBolts", Utils.AnalyticsItemType.Purchase);

			//add the item to players collection
			AddContentItemToPlayer (info.itemType, id);

			NotifyPlayerDataChange ();

			return true;
		}
		return false;
	}

	public bool PurchaseCarWithBolts (int id)
	{
		return PurchaseContentItemWithBolts (Utils.ItemType.Car, id);
	}

	public bool PurchaseArenaWithBolts (int id)
	{
		return PurchaseContentItemWithBolts (Utils.ItemType.Level, id);
	}

	public bool PurchaseHelmetWithBolts (int id)
	{
		return PurchaseContentItemWithBolts (Utils.ItemType.Helmet, id);
	}
	#endregion

	#region collection
	public void AddContentItemToPlayer (Utils.ItemType contentItemType, int id)
	{
		switch (contentItemType)
		{
		case Utils.ItemType.Car:
			AddCarToPlayer (id);
			break;
		case Utils.ItemType.Helmet:
			AddHelmetToPlayer (id);
			break;
		case Utils.ItemType.Level:
			AddArenaToPlayer (id);
			break;
		default:
			break;
		}
	}

	public bool PlayerHasContentItem (Utils.ItemType contentItemType, int id)
	{
		switch (contentItemType)
		{
		case Utils.ItemType.Car:
			return PlayerHasCar (id);
		case Utils.ItemType.Helmet:
			return PlayerHasHelmet (id);
		case Utils.ItemType.Level:
			return PlayerHasArena (id);
		default:
			Debug.LogError ("ERROR! content item type " + contentItemType + " not defined, returning false");
			return false;
		}
	}

	public int GetPlayersContentItemCount (Utils.ItemType itemType)
	{
		switch (itemType)
		{
		case Utils.ItemType.Car:
			// GetPlayersCarCount() with no arguments binds to the parameterless overload and
			// returns the full count. The rarity-filtered version is reached only with at least
			// one filter.
			return GetPlayersCarCount ();
		case Utils.ItemType.Helmet:
			return GetPlayersHelmetCount ();
		case Utils.ItemType.Level:
			return GetPlayersArenaCount ();
		default:
			Debug.LogError ("ERROR! couldn't get count for " + itemType);
			// -1 marks an unsupported type, so callers must not use it as a count.
			return -1;
		}
	}

	//Cars
	public int GetPlayersCarCount ()
	{
		return PlayerData.openCarIds.Count;
	}

	//this function only returns the count of N rarity items and gets parameters like Better, Decent, COmmon, from caller
	public int GetPlayersContentItemCount (Utils.ItemType itemType, params Rarity[] rarityFilters)
	{
		int[] itemList = null;
		int count = 0;//this is to be returned


		//copy content into an array and go through it, checking which item has required rarity
		//then see if rarity has been added to the array
		switch (itemType)
		{
		case Utils.ItemType.Car:
			itemList = new int[PlayerData.openCarIds.Count];
			PlayerData.openCarIds.CopyTo (itemList);
			break;
		case Utils.ItemType.Helmet:
			itemList = new int[PlayerData.openHelmetIds.Count];
			PlayerData.openHelmetIds.CopyTo (itemList);
			break;
		case Utils.ItemType.Level:
			itemList = new int[PlayerData.openLevelIds.Count];
			PlayerData.openLevelIds.CopyTo (itemList);
			break;
		default:
			Debug.LogError ("ERROR! Couldn't get player's content item count for content item type " + itemType.ToString ());
			return 0;
		}

		// With no rarity filters this returns 0, because the inner loop never runs.
		for (int i = 0; i < itemList.Length; i++)
		{
			int itemId = itemList [i];
			ContentInfo itemInfo = resourceManager.GetItemInfo (itemType, itemId);
			for (int k = 0; k < rarityFilters.Length; k++)
			{
				if (itemInfo.rarity == rarityFilters [k])
				{
					count++;
				}
			}
		}
		return count;
	}

	public int GetPlayersCarCount (params Rarity[] filters)
	{
		return GetPlayersContentItemCount (Utils.ItemType.Car, filters);
	}

	public int GetPlayersHelmetCount (params Rarity[] filters)
	{

		return GetPlayersContentItemCount (Utils.ItemType.Helmet, filters);
	}

	public int GetPlayersArenaCount (params Rarity[] filters)
	{
		return GetPlayersContentItemCount (Utils.ItemType.Level, filters);
	}

	public void AddCarToPlayer (int id)
	{
		if (PlayerData.openCarIds.Contains (id))
		{
			// A duplicate car is turned into bolts equal to its bolt price. The level method below
			// does the same.
			AddBolts (resourceManager.GetCarInfo (id).GetBoltPrice ());
		}
		else
		{
			PlayerData.openCarIds.Add (id);
		}
        NotifyPlayerDataChange();
    }

	public bool PlayerHasCar (int id)
	{
		return PlayerData.openCarIds.Contains (id);
	}

	//for arena
	public void AddArenaToPlayer (int id)
	{
		if (PlayerData.openLevelIds.Contains (id))
		{
			AddBolts (resourceManager.GetArenaInfo (id).GetBoltPrice ());
		}
		else
		{
			PlayerData.openLevelIds.Add (id);
		}
        NotifyPlayerDataChange();
    }

	public bool PlayerHasArena (int id)
	{
		return PlayerData.openLevelIds.Contains (id);
	}

	public void AddHelmetToPlayer (int id)
	{
		if (PlayerData.openHelmetIds.Contains (id))
		{
			// A duplicate helmet pays a rarity-based bolt reward, not its price.
			AddBolts (RewardValues.GetDuplicateBoltReward (resourceManager.GetHelmetInfo (id).rarity));
		}
		else
		{
			PlayerData.openHelmetIds.Add (id);
		}

        NotifyPlayerDataChange();
    }

	public bool PlayerHasHelmet (int id)
	{
		return PlayerData.openHelmetIds.Contains (id);
	}


	public int GetPlayersArenaCount ()
	{
		return PlayerData.openLevelIds.Count;
	}

	public int GetPlayersHelmetCount ()
	{
		return PlayerData.openHelmetIds.Count;
	}
	#endregion
	#endregion

	#region loadstatic

	public void LoadData ()
	{
	}

	#endregion

	#region UpdateDailyChallenge
	//date has to be checked before this is called or new challenge would be created always
	public void UpdateDailyChallenge (bool forceRefresh = false)
	{
		// The current challenge is kept while its deadline is still in the future, unless a
		// refresh is forced.
		if (!forceRefresh && PlayerData.dailyChallenge != null && PlayerData.dailyChallenge.deadline.CompareTo (GetServerOrDeviceTime ()) > 0)
		{
			//Not forced to refresh and current challenge has deadline that in future
			return;
		}

		// Every branch below ends with a deadline at the next midnight of server or device time.
		Serializer.DailyChallenge newChallenge = null;

		//Start challenge with specific mission type so that prerequisites will be met
		if (PlayerData.previousDailyChallenges.Count < 2)
		{
			if (PlayerData.previousDailyChallenges.Count == 0)
			{
				// The first two challenges are always the first two entries, in order. Random
				// picks start with the third challenge.
				newChallenge = StaticDataObjects.DailyChallenges [0].instantiatedChallenge ();
			}
			else
			{
				newChallenge = StaticDataObjects.DailyChallenges [1].instantiatedChallenge ();
			}
		}
		else
		{
			//selecting new random daily challenge
			int maxTries = 0;
			for (; ; maxTries++)
			{
				// This picks a shared template. Only the instance created below is stored and
				// given a deadline, so the static table is never changed.
				newChallenge = StaticDataObjects.DailyChallenges [UnityEngine.Random.Range (0, StaticDataObjects.DailyChallenges.Length)];

				bool prerequisitesMet = !newChallenge.shootingCarRequired;
				//Allow challenge if shooting car is available
				if (newChallenge.shootingCarRequired)
				{
					//the shooting cars are found from the car prefabs the first time they are needed
					if (StaticDataObjects.ShootingCarIds.Count == 0)
					{
						// Shooting car ids are loaded from the car data on first need, and again
						// whenever the set is still empty.
						StaticDataObjects.LoadCarData ();
					}
					foreach (int carId in PlayerData.openCarIds)
					{
						if (StaticDataObjects.ShootingCarIds.Contains (carId))
						{
							prerequisitesMet = true;
							break;
						}
					}
				}
				//...and enough challenges have been completed
				if (PlayerData.completedDailyChallenges.Count < newChallenge.completedChallengesRequired)
				{
					prerequisitesMet = false;
				}
				// After 100 tries the prerequisites and the recent-completion check are ignored,
				// so the loop always ends.
				if (!prerequisitesMet && maxTries < 100)
				{
					continue;
				}
				newChallenge = newChallenge.instantiatedChallenge ();

				//Check if challenge has been given and completed during last couple challenges
				if (!ChallengeCompletedRecently (newChallenge, 5) || maxTries >= 100)
				{
					break;
				}
			}
		}

		//Challenges reset same time max ((number in li ne below) hours from now, should be still on same day 00:00
		newChallenge.deadline = GetServerOrDeviceTime ().Date.AddDays (1);

		//Challenge init done, add challenge to player data
		PlayerData.previousDailyChallenges.Add (newChallenge.IdKey ());
		PlayerData.dailyChallenge = newChallenge;
	}

	public bool ChallengeAppearedRecently (Serializer.DailyChallenge challenge, int sampleSize)
	{
		
		string searchKey = challenge.IdKey ();
		// Only the last sampleSize entries are searched. With 8 entries and a sample of 5, indices
		// 3 to 7 are checked.
		for (int i = Mathf.Max (0, PlayerData.previousDailyChallenges.Count - sampleSize); i < PlayerData.previousDailyChallenges.Count; i++)
		{
			string existingRecord = PlayerData.previousDailyChallenges [i];
			if (searchKey.Equals (existingRecord))
			{
				return true;
			}
		}

		return false;
	}

	public bool ChallengeCompletedRecently (Serializer.DailyChallenge challenge, int sampleSize)
	{
		string searchKey = challenge.IdKey ();
		for (int i = Mathf.Max (0, PlayerData.completedDailyChallenges.Count - sampleSize); i < PlayerData.completedDailyChallenges.Count; i++)
		{
			string existingRecord = PlayerData.completedDailyChallenges [i];
			if (searchKey.Equals (existingRecord))
			{
				return true;
			}
		}
		return false;
	}

	public int ChallengeTypeCompletionCount (string challengeDescriptionKey)
	{
		if ((object)PlayerData.completedDailyChallenges == null)
		{
			return 0;
		}

		int counter = 0;
		foreach (string existingRecord in PlayerData.completedDailyChallenges)
		{
			// The text before the first '%' in a stored key is matched as the description key, so
			// all variants of one challenge type count together.
			string existingKey = existingRecord.Split ('%')[0];

			if (existingKey.Equals (challengeDescriptionKey))
			{
				counter++;
			}
		}
		return counter;
	}

	public int ChallengeTypeAppearanceCount (string challengeDescriptionKey)
	{
		if ((object)PlayerData.previousDailyChallenges == null)
		{
			return 0;
		}

		int counter = 0;
		foreach (string existingRecord in PlayerData.previousDailyChallenges)
		{
			string existingKey = existingRecord.Split ('%')[0];
			if (existingKey.Equals (challengeDescriptionKey))
			{
				counter++;
			}
		}
		return counter;
	}

	#endregion
	#region TimeManager
	public bool HasInternetConnection ()
	{
		return _timeManager.HasInternetConnectivity ();
	}

	public DateTime GetRawServerTime ()
	{
		return _timeManager.GetRawServerTime ();
	}

	public DateTime GetServerTime ()
	{
		return _timeManager.GetServerTime ();
	}

	public bool TimeManagerAvailable ()
	{
		return !(_timeManager == null);
	}

	public DateTime GetServerOrDeviceTime ()
	{
		return _timeManager.GetServerOrDeviceTime ();
	}

	#endregion

	#region KingOfTheHill
	public int GetKothHighScoreForLevel (int levelID)
	{
		if ((object)PlayerData.kothHighScores != null)
		{
			if (PlayerData.kothHighScores.ContainsKey (levelID))
			{
				return PlayerData.kothHighScores [levelID];
			}
			else
			{
				return 0;
			}
		}
		return 0;
	}

	public void SetKothHighScoreForLevel (int levelID, int newHighScore)
	{
		if ((object)PlayerData.kothHighScores != null)
		{
			if (PlayerData.kothHighScores.ContainsKey (levelID))
			{
				// The score is overwritten without comparison, so callers must pass only a higher
				// score. Nothing is stored or saved when the dictionary is null.
				PlayerData.kothHighScores [levelID] = newHighScore;
			}
			else
			{
				PlayerData.kothHighScores.Add (levelID, newHighScore);
			}
			SaveGame ();
		}
	}
	#endregion

	#region UnlocksByFeature
	//Used for facebookmanager. Not tested without fb, but use this. Could merge all of the add-to-collection functions to this, just enum types/vars needed
	public void AddItemToPlayersCollection (Utils.ItemType itemType, int itemID, bool syncToPlayfab = false, bool saveGame = true)
	{
		string collectionKey = "";
		string characterID = "";
		string itemType_playfabPrefix = "";

		switch (itemType)
		{
		case Utils.ItemType.Car:
			// No duplicate compensation happens here. Callers check ownership first when a
			// duplicate must not be added.
			PlayerData.openCarIds.Add (itemID);
			collectionKey = "Cars";
			characterID = PlayfabManager.CarCharacterID;
			itemType_playfabPrefix = "driveahead.items.cars.";
			break;
		case Utils.ItemType.Helmet:
			PlayerData.openHelmetIds.Add (itemID);
			collectionKey = "Helmets";
			characterID = PlayfabManager.HelmetCharacterID;
			itemType_playfabPrefix = "driveahead.items.helmets.";
			break;
		case Utils.ItemType.Level:
			PlayerData.openLevelIds.Add (itemID);
			collectionKey = "Levels";
			characterID = PlayfabManager.LevelCharacterID;
			itemType_playfabPrefix = "driveahead.items.levels.";
			break;
		default:
			// An unknown item type returns without saving or syncing.
			return;
		}

		if (saveGame)
		{
			// The save happens before the PlayFab sync, so local ownership is kept whatever the
			// sync does.
			SaveGame ();
		}

		if (syncToPlayfab)
		{
			int[] itemIds = { itemID };
			PlayfabManager.TryGiveItemsToCharacter
			(collectionKey, "driveahead.characters.car", characterID, itemIds, itemType_playfabPrefix);
		}
	}
	#endregion

	#region PromotionHandling
	public Serializer.SaleIAP GetSaleIapObject ()
	{
		return PlayerData.saleIAP;
	}

	public Serializer.DailyReward GetDailyRewardObject ()
	{
		return PlayerData.dailyReward;
	}

	public int GetRewardMultiplier ()
	{
		int multiplier = 1;

		// Owning helmet 999 doubles coin rewards. Keys and items are not scaled.
		if (PlayerData.openHelmetIds.Contains (999))
		{
			multiplier *= 2;
		}

		return multiplier;
	}

	public int winStreak = 0;

	public bool showRateUsPopup;

	/// <summary>
	/// Show rate us popup one when win streak is 3 or better after 20 games with player score as leader
	/// </summary>
	/// <param name="matchWon">If set to <c>true</c> match won.</param>
	public void HandleRateUsPopupWinstreak (bool matchWon)
	{
		if (!PlayerData.rateUsPopupShown)
		{
			//only keep track of win streak if popup hasn't been shown yet
			winStreak = matchWon ? winStreak + 1 : 0;
			// The flag is set once 20 or more 1P score games have been played and 3 wins come in a
			// row. A loss resets the streak, and nothing is tracked once the popup has been shown.
			if (PlayerData.statistics.GamesPlayed1PScore >= 20 && winStreak >= 3)
			{
				showRateUsPopup = true;
			}
		}
	}

	#endregion

	#region football
	public int footballScore1;
	public int footballScore2;
	public int footballCrossPromoCounter;
	public int secondsSurvided;
	#endregion


	#region randomMirrorMatches
	public bool randomMirrorMatchesOn = false;
	#endregion

	#region currentRoudSettings
	public Serializer.RoundSettings GetCurrentRoundSettings ()
	{
		Serializer.RoundSettings roundSettings;
		//special missions may override round settings
		if (currentMission != null && currentMission.active && currentMission.roundSettingsOverride != null)
		{
			// The mission override applies only while the mission is active and has one. Otherwise
			// the settings follow the match's game mode.
			roundSettings = currentMission.roundSettingsOverride;
		}
		else
		{
			//default round settings according to mission type
			roundSettings = new Serializer.RoundSettings (matchSettings.gameMode);
		}

		return roundSettings;
	}

	void SetMatchSettings ()
	{
	}
	#endregion


	#region UnlockByAchievementConditions

	//used in ContentSelectionTime for ButtonScript
	//also used in unlockitems, returns hashset of all the items that are of given type and unlockableby given value
	public HashSet<int> GetAllUnlockableItems (Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
	{
		HashSet<int> items = new HashSet<int> ();
		int count = 0;
		switch (itemType)
		{
		case Utils.ItemType.Car:
			count = resourceManager.CarCount;
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.carContentArray [i].unlockedBy == unlockedBy)
				{
					items.Add (resourceManager.carContentArray [i].id);
				}
			}
			break;
		case Utils.ItemType.Helmet:
			count = resourceManager.HelmetCount;
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.helmetContentArray [i].unlockedBy == unlockedBy)
				{
					items.Add (resourceManager.helmetContentArray [i].id);
				}
			}
			break;
		case Utils.ItemType.Level:
			count = resourceManager.LevelCount;
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.levelContentArray [i].unlockedBy == unlockedBy)
				{
					items.Add (resourceManager.levelContentArray [i].id);
				}
			}
			break;
		}

		return items;
	}


	//returns ids of unlocked items, doesn't check requirement to open
	/// <summary>
	/// Returns ids of unlocked items, doesn't check requirement to open
	/// </summary>
	/// <returns>Copy of unlocked ids</returns>
	/// <param name="itemType">Select type: Car/Helmet/Level</param>
	public HashSet<int> GetUnlockedItems (Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
	{
		// The result is a new set limited to owned items. PlayerData itself is never changed here.
		HashSet<int> items = GetAllUnlockableItems (itemType, unlockedBy);

		//select list to work on
		int count = 0;
		switch (itemType)
		{
		case Utils.ItemType.Car:
			items.IntersectWith (PlayerData.openCarIds);
			break;
		case Utils.ItemType.Helmet:
			items.IntersectWith (PlayerData.openHelmetIds);
			break;
		case Utils.ItemType.Level:
			items.IntersectWith (PlayerData.openLevelIds);
			break;
		default:
			break;
		}

		return items;
	}

	//To be used when checking items that can be unlocked this time around
	//Doesn't check requirement for unlocking
	/// <summary>
	/// Returns the items that aren't unlocked from player save file. Function doesn't check requirement to unlock.
	/// </summary>
	/// <returns>The locked items.</returns>
	/// <param name="itemType">Item type to check. Cars/Levels/Helmets</param>
	/// <param name="unlockedBy">Unlocked by. ifd</param>
	public HashSet<int> GetLockedItems (Utils.ItemType itemType, Utils.UnlockedBy unlockedBy)
	{
		//create return value hash set
		HashSet<int> itemIds = new HashSet<int> ();

		//variable to store amount of iterations to check
		int count = 0;


		switch (itemType)
		{
		case Utils.ItemType.Car:
			count = resourceManager.CarCount;
			//iterate all Cars to find those that are unlockable by given type
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.carContentArray [i].unlockedBy == unlockedBy)
				{
					itemIds.Add (resourceManager.carContentArray [i].id);
				}
			}
			//removes items player already has
			itemIds.ExceptWith (PlayerData.openCarIds);
			return itemIds;
		case Utils.ItemType.Level:
			count = resourceManager.LevelCount;
			//iterate all Cars and Arenas to see if they are same
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.levelContentArray [i].unlockedBy == unlockedBy)
				{
					itemIds.Add (resourceManager.levelContentArray [i].id);
				}
			}
			//removes items player already has
			itemIds.ExceptWith (PlayerData.openLevelIds);
			return itemIds;
		case Utils.ItemType.Helmet:
			count = resourceManager.HelmetCount;
			//iterate all Cars and Helmets to see if they are same
			for (int i = 0; i < count; i++)
			{
				if (resourceManager.helmetContentArray [i].unlockedBy == unlockedBy)
				{
					itemIds.Add (resourceManager.helmetContentArray [i].id);
				}
			}
			//removes items player already has
			itemIds.ExceptWith (PlayerData.openHelmetIds);
			return itemIds;
		default:
			//something is wrong
			return itemIds;
		}
	}

	//iterates through conditions and locked items, unlocks item if criterias match, returns list of conditions that state changes
	//Yeah an not sure how this works anymore for promotional offers into the future. For the cars it should be easier to just create promotional free car instead of adding to default car. 
	public List<StaticDataObjects.AchievementCondition> UnlockItems (Utils.ItemType itemType)
	{
		// Only items unlocked by achievement are considered. The ids are copied to an array so
		// adding items inside the loop does not touch the set being read.
		HashSet<int> lockedItemIds = GetLockedItems (itemType, Utils.UnlockedBy.Achievement);
		int[] itemIds = new int[lockedItemIds.Count];
		lockedItemIds.CopyTo (itemIds);

		//get the criteria values
		StaticDataObjects.AchievementCondition[] conditions = StaticDataObjects.achievementConditions;

		List<StaticDataObjects.AchievementCondition> unlockedConditions = new List<StaticDataObjects.AchievementCondition> ();

		//iterate through Lockedids and conditions to see if required object was found to unlock
		for (int i = 0; i < itemIds.Length; i++)
		{
			for (int j = 0; j < conditions.Length; j++)
			{
				if (itemIds [i] == conditions [j].itemToBeUnlockedID && conditions [j].itemTypeToBeUnlocked == itemType
					&& CheckAchievementCondition (conditions [j].achievementConditionType, conditions [j].itemIDForCondition, conditions [j].valueToAchieve))
				{
					//Add car, Arena or Helmet to player
					AddItemToPlayersCollection (itemType, itemIds [i], true, true);
					unlockedConditions.Add (conditions [j]);

					//collection / bp car / bp helmet / bp arena
					AnalyticsController.GameAnalyticsDesignEvent (new string[]
						{ "Achievement Item", "Unlocked", itemType.ToString () },
						(float)itemIds [i]);
				}
			}
		}

		return unlockedConditions;
	}

	//GetCar, GetArena, GetHelmet functions
	public CarBehavior GetCar (int carId)
	{
		return resourceManager.GetCar (carId);
	}

	public Arena GetLevel (int levelId)
	{
		Debug.Log ("Getting level " + levelId);
		return resourceManager.GetLevel (levelId, false);
	}

	//removed get arena function. Reason: should not be used, Stadium arenaContent should be used
	//(Arena arena stuff was due to hardcode fix ht eearly game issues.)

	public StaticDataObjects.Helmet GetHelmet (int helmetId)
	{
		return resourceManager.GetHelmet (helmetId).GetComponent<StaticDataObjects.Helmet> ();
	}
	#endregion

	#region Missions for dates
	/// <summary>
	/// Calculate the offset from the date given in mission 
	/// </summary>
	/// <param name="date">date to check mission against</param>
	/// <returns>Index of mission</returns>
	public int MissionOffsetForDate (DateTime date)
	{
		//Start date doesn't matter that much, something around here for now
		//25.4. fix, since   off - by - one - error in missions, (was skipping the first mission in testing)

		DateTime calendarStartDate = System.Convert.ToDateTime ("04/26/2016", System.Globalization.CultureInfo.InvariantCulture);
		//Reset date to midnight
		DateTime currentDate = date.Date;

		// This gives whole days since the fixed start date, with the time of day dropped. Ten days
		// after the start gives 10, and earlier dates give negative offsets. The date string is
		// parsed with the invariant culture, so the device locale cannot swap day and month.
		TimeSpan diff = currentDate - calendarStartDate;
		int offset = diff.Days;

		return offset;
	}

	public Serializer.Mission GetDailyMission (DateTime date)
	{

		//index of mission based on date
		int missionOffsetIndex = MissionOffsetForDate (date);

		//get from calendar manager first
		Serializer.Mission calendarMission = calendarManager.GetCalendarMissionByDate (date);
		//if there was calendarentry with  that date, use it
		if (calendarMission != null)
		{
			// A calendar entry for the date always wins over the generated daily mission.
			return calendarMission;
		}


		Serializer.Mission generatedMission = _missionGenerator.GetDaily (date, missionOffsetIndex);

		return generatedMission;
	}

	/// <summary>
	/// Called on game over to take record of timeout/completion of daily mission
	/// </summary>
	/// <param name="date"></param>
	public bool IsDailyMissionCompleted (DateTime date)
	{
		return IsDailyMissionCompleted (MissionOffsetForDate (date));
	}

	public bool IsDailyMissionCompleted (Serializer.Mission mission)
	{
		return IsDailyMissionCompleted (mission.dayOffset);
	}

	public bool IsDailyMissionCompleted (int dayOffset)
	{
		return PlayerData.completedDailyMissions.Contains (dayOffset);
	}

	#endregion

	#region AchievementConditionsCheck
	//false = fail
	public bool CheckAchievementCondition (Utils.AchievementConditionType achievementConditionType, int itemToTestAgainst, int valueToAchieve)
	{
		switch (achievementConditionType)
		{
		case Utils.AchievementConditionType.FlawlessVictories:
			return PlayerData.statistics.FlawlessVictories >= valueToAchieve;
		case Utils.AchievementConditionType.GamesPlayed1PScore:
			return PlayerData.statistics.GamesPlayed1PScore >= valueToAchieve;
		case Utils.AchievementConditionType.GamesPlayed2PScore:
			return PlayerData.statistics.GamesPlayed2PScore >= valueToAchieve;
		case Utils.AchievementConditionType.MissionsCompleted:
			return PlayerData.statistics.MissionCompleted >= valueToAchieve;
		default:
			return false;
		}
	}
	#endregion

	#region MissionLocking
	public bool IsMissionLocked (Serializer.Mission mission)
	{
		if (mission == null)
		{
			// A null mission, a missing pool or a mission not found in its pool all count as
			// locked.
			return true;
		}
		Serializer.MissionPool mpFound = null;

		//search missionpool
		foreach (Serializer.MissionPool mp in PlayerData.missionPools)
		{
			if (mp.id == mission.poolId)
			{
				mpFound = mp;
				break;
			}
		}
		if (mpFound == null)
		{
			Debug.LogError ("Mission pool not found for mission " + mission.missionName);
			return true;
		}

		//iterate through missions, index is needed for finding out if locked
		int counter = 0;
		foreach (Serializer.Mission m in mpFound.missions)
		{
			if (m.id == mission.id)
			{
				// A mission is open only when its index is below the unlocked count. With
				// missionsUnlocked = 1, only index 0 is playable.
				if (counter >= mpFound.missionsUnlocked)
				{
					return true;
				}
				return false;
			}
			if (m.hardcoreVersion != null && m.hardcoreVersion.id == mission.id)
			{
				if (counter >= mpFound.hardcoreMissionsUnlocked)
				{
					return true;
				}
				return false;
			}
			counter++;
		}
		Debug.LogError ("Mission " + mission.missionName + " not found in pool " + mpFound.nameKey);
		return true;
	}
	#endregion
	#region rewards
	internal void GiveRewards (Serializer.Mission mission, bool giveCoins)
	{
		Serializer.Mission.Reward[] rewards = mission.rewards;
		GiveRewards (rewards, giveCoins, mission.missionDescription);
	}

	internal void GiveRewards (Serializer.Mission.Reward[] rewards, bool giveCoins, string descriptionKey = "")
	{
		foreach (Serializer.Mission.Reward reward in rewards)
		{
			if (reward.type == Serializer.Mission.RewardType.Coins && giveCoins)
			{
				PlayerData.coins += reward.value * GetRewardMultiplier ();

				AnalyticsController.GameAnalyticsCurrencyEvent (GAResourceFlowType.Source,
					reward.value * GetRewardMultiplier (),
					Utils.CurrencyType.Coins,
					"DailyChallenge",
					Utils.AnalyticsItemType.Reward);
			}
			else if (reward.type == Serializer.Mission.RewardType.Keys)
			{
				PlayerData.keys += reward.value;
			}
			else if (reward.type == Serializer.Mission.RewardType.Car)
			{
				// Items are granted only when not already owned. That avoids duplicate popups, and
				// it skips the duplicate-to-bolts rule of the AddXToPlayer methods.
				if (!PlayerData.openCarIds.Contains (reward.value))
				{
					AddItemToPlayersCollection (Utils.ItemType.Car, reward.value, true, true);
					PlayerData.pendingAchievementPopups.Add (new StaticDataObjects.AchievementItem (Utils.ItemType.Car, reward.value, descriptionKey));
				}
			}
			else if (reward.type == Serializer.Mission.RewardType.Level)
			{
				if (!PlayerData.openLevelIds.Contains (reward.value))
				{
					AddItemToPlayersCollection (Utils.ItemType.Level, reward.value, true, true);
					PlayerData.pendingAchievementPopups.Add (new StaticDataObjects.AchievementItem (Utils.ItemType.Level, reward.value, descriptionKey));
				}
			}
			else if (reward.type == Serializer.Mission.RewardType.Helmet)
			{
				if (!PlayerData.openHelmetIds.Contains (reward.value))
				{
					AddItemToPlayersCollection (Utils.ItemType.Helmet, reward.value, true, true);
					PlayerData.pendingAchievementPopups.Add (new StaticDataObjects.AchievementItem (Utils.ItemType.Helmet, reward.value, descriptionKey));
				}

			}
			else if (reward.type == Serializer.Mission.RewardType.BossAchievement)
			{
				_achievementManager.CompleteAchievementType (AchievementManager.AchievementType.DefeatBoss, reward.value);
			}
		}
	}
	#endregion
	#region deviceSpecifics
	//based on default values
	public bool DeviceCanHandleFullScreenBlur ()
	{
		return false;
	}

	public bool DeviceCanHandleNormalMaps ()
	{
		return false;
	}

	public void StopEveryplayRecordingAfterDelay (float delay)
	{
		// Invoke looks the method up by name, so renaming StopEveryplayRecording breaks this call
		// without a compile error.
		Invoke ("StopEveryplayRecording", delay);
	}

	/// <summary>
	/// Actually CALL THIS IN THE END OF MATCH. Otherwise Everyplay gallery will be polluted & cause performance issue while replying. 
	/// </summary>
	void StopEveryplayRecording ()
	{
		_everyplayManager.StopRecording ();
	}
	#endregion

	IEnumerator CheckStoreForUpdates()
	{
		GetStoreVersion getStoreVersionJob = new GetStoreVersion ();
		getStoreVersionJob.Start ();
		yield return StartCoroutine (getStoreVersionJob.WaitFor ());
	}

	void OnDestroy ()
	{
		Debug.LogWarning ("Game manager is destroyed!");
	}

	//reads the BundleVersion and removes build number from it. Possible build number types for Drive Ahead are 2.8, 2.8.1 and b1000
	public string CurrentBundleVersionWithoutBuildNumber()
	{
		string[] bundleVersionParts = CurrentBundleVersion.version.Split('.');

		//cut off the beta build number and the separator before it
		int breakPoint = CurrentBundleVersion.version.IndexOf('b');
		string bundleVersionNumber = string.Empty;
		if (breakPoint > -1)
		{
			// This cuts the beta part and the separator before it, so "2.8.b1000" becomes "2.8".
			// Versions without a 'b' are returned unchanged.
			bundleVersionNumber = CurrentBundleVersion.version.Substring(0, breakPoint-1);
		}
		else
		{
			bundleVersionNumber = CurrentBundleVersion.version;
		}
		return bundleVersionNumber;
	}

	int _completedMissionsInLastSaveFile;

    //Save file is not loaded, prevent overwriting it
	bool _saveFileIsLoaded;

	#endregion
}
