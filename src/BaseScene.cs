/*
 * Runs a round-based match scene and broadcasts what happens in it through static events. Start
 * sets up the camera and background screen, builds the first round and then freezes time until
 * StartGame unpauses it. Each RestartRound destroys the previous level and cars, applies any
 * active mission's pools and overrides to the match settings, then loads the level, background,
 * foreground, spike walls, sudden death timer and camera. Every Update hands the frame's helmet
 * hits to the HandleHits hook, counts down sudden death and the mission timer, and cycles the
 * background screen's camera target. EndRound switches to slow motion and either ends the game or
 * schedules Retry or RestartRound by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Serializer;
using Utils;

public class BaseScene : MonoBehaviour
{
    /// <summary>
    /// The arguments are the player number, a score and whether that score won the round;
    /// ItemCollected passes the item count, and a mission timer win passes 0.
    /// </summary>
    public delegate void PlayerScoredEventHandler(int player, int score, bool playerWon);
    /// <summary>
    /// The events are static, so they are shared by every instance and keep their subscribers until
    /// those subscribers remove themselves.
    /// </summary>
    public static event PlayerScoredEventHandler PlayerScored;

    public delegate void GameStateChangedEventHandler(GameStateEvent gameStateEvent);
    public static event GameStateChangedEventHandler GameStateChanged;

    public delegate void CarAddedEventHandler(CarBehavior car);
    public static event CarAddedEventHandler CarAdded;

    public delegate void CarRemovedEventHandler(CarBehavior car);
    public static event CarRemovedEventHandler CarRemoved;

    /// <summary>
    /// secondsLeft is the floor of the remaining sudden death time. It is raised each time that
    /// whole-second value changes, and once at round start with the truncated starting value.
    /// </summary>
    public delegate void SuddenDeathTimerEventHandler(int secondsLeft);
    public static event SuddenDeathTimerEventHandler SuddenDeathTimerTick;

    /// <summary>
    /// Raised with the floored seconds left whenever that value changes, and once at round start
    /// with the truncated end time.
    /// </summary>
    public delegate void MissionTimerEventHandler(int secondsLeft);
    public static event MissionTimerEventHandler MissionTimerTick;

    /// <summary>
    /// Vertical gravity that RestartRound applies to Physics2D when no mission override sets it.
    /// </summary>
    protected const float _defaultGravity = -150f;

    /// <summary>
    /// Cars in the current round. LoadCar adds to it, while RemoveCar and CleanUpCars take cars
    /// out; GetCarByTeam and UpdateBgScreen read it.
    /// </summary>
    public List<CarBehavior> cars { get; private set; }

    [HideInInspector]
    public ParticleSystem helmetHitEffect;

    [HideInInspector]
    public bool roundOver;

    [HideInInspector]
    public Arena mapScript;

    /// <summary>
    /// Time scale used during slow motion. It also multiplies newRoundDelay because Invoke waits in
    /// scaled time: a delay of 2 at speed 0.25 becomes Invoke(0.5), which is still about 2 real
    /// seconds.
    /// </summary>
    public float slowmotionSpeed;

    public float newRoundDelay;

    /// <summary>
    /// Hit flags for the current frame. HelmetHit sets them, HandleHits overrides read them, and
    /// Update clears them right after.
    /// </summary>
    protected bool _helmet1Hit;
    protected bool _helmet2Hit;

    /// <summary>
    /// AI helmets hit this frame, cleared in Update together with the two flags above.
    /// </summary>
    protected List<GameObject> _aiHelmetsHit;

    protected bool _paused;

    /// <summary>
    /// _suddenDeathTimer counts down the seconds left before sudden death; _gameTimer counts up the
    /// scaled seconds since the round started.
    /// </summary>
    protected float _suddenDeathTimer;
    protected float _gameTimer;

    protected ScoreCounter _scoreCounter;

    protected GameManager _gman;
    protected ArenaBackground _arenaBackgroundScript;
    protected GameObject _arenaForeGroundObj;

    protected GameObject _bgScreenObj;
    protected BgScreen _bgScreenScript;

    protected float _originalFixedDeltaTime;

    /// <summary>
    /// Kept through Pause so that Unpause can restore slow motion instead of always going back to
    /// normal speed.
    /// </summary>
    private bool _slowMotionActive;

    protected RoundSettings _roundSettings;

    public bool LevelMirrored { get; set; }

    /// <summary>
    /// Taken from round settings in RestartRound. _missionEndTime is compared against _gameTimer,
    /// and AddToGameTimer can push it later.
    /// </summary>
    protected bool _missionTimerEnabled;
    protected float _missionEndTime;

    protected int _itemsCollected;

    /// <summary>
    /// Defaults to 5; only subclasses can change it through the protected setter.
    /// </summary>
    private int _matchLength = 5;
    public int MatchLength
    {
        get { return _matchLength; }
        protected set { _matchLength = value; }
    }

    protected Camera _levelCamera;

    protected int _currentGameDifficulty;

    /// <summary>
    /// Camera y for levels whose camera position is Bottom. For example, a level 768 high with a
    /// target ortho height of 300 gives 384 - 300 = 84.
    /// </summary>
    protected float _cameraHeight;

    virtual protected void Awake()
    {
        // The lists are created in Awake so that they exist before Start's first RestartRound and
        // before any HelmetHit call.
        cars = new List<CarBehavior>(2);
        _aiHelmetsHit = new List<GameObject>();
    }

    virtual protected void Start()
    {
        // Initialize must run first, because RestartRound uses _gman, the level camera and the
        // background screen that it sets up.
        Initialize();
        RestartRound();

        // Leaves Time.timeScale at 0, so the first round stays frozen until StartGame calls
        // Unpause.
        Pause();
    }

    virtual protected void OnEnable()
    {
    }

    virtual protected void OnDisable()
    {
    }

    virtual protected void Initialize()
    {

        _gman = SingletonBase<GameManager>.Instance;
        _originalFixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;

        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // Half the level height minus the camera's target ortho height, used later to place the
        // camera.
        _cameraHeight = Utils.GlobalConstants.LevelHeightInPixels / 2f - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();

        // An inspector value of 0 becomes 1 so that slow motion never sets the time scale to 0 and
        // never collapses the round delays to 0.
        if (slowmotionSpeed == 0)
            slowmotionSpeed = 1f;

        // The background screen is created once per scene; later rounds only move it to the new
        // background's position.
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.FindChild("BgScreenCamera").GetComponent<BgScreen>();
    }

    virtual protected void Update()
    {
        // HandleHits runs before the flags are cleared, so an override sees every HelmetHit made
        // since the last Update. The flags and the AI list are then reset for the next frame.
        HandleHits();
        _helmet1Hit = false;
        _helmet2Hit = false;
        _aiHelmetsHit.Clear();

        // This runs even while paused, but Time.deltaTime is 0 when the time scale is 0, so the
        // timer does not move.
        HandleSuddenDeath();

        // A time scale of 0 means paused, which freezes the game timer, the mission timer and the
        // background screen.
        if (Time.timeScale != 0)
        {
            // Dividing by the time scale gives the real frame time, so the background camera cycle
            // runs at normal speed during slow motion. For example, 0.004 at a scale of 0.25
            // becomes 0.016.
            UpdateBgScreen(Time.deltaTime / Time.timeScale);

            int previousLeftover = 0;
            if (_missionTimerEnabled)
                previousLeftover = (int)Mathf.Floor(_missionEndTime - _gameTimer);

            _gameTimer += Time.deltaTime;

            if (_missionTimerEnabled)
            {
                int currentLeftover = (int)Mathf.Floor(_missionEndTime - _gameTimer);
                if (currentLeftover != previousLeftover)
                {
                    MissionTimerTick(currentLeftover);
                    // Once the timer passes the end, Floor keeps yielding lower negative values
                    // and ticks keep firing; the roundOver check keeps the round from ending
                    // twice.
                    if (currentLeftover <= 0 && !roundOver)
                    {
                        // A value of 1 makes player 1 win when time runs out and 2 makes it a lost
                        // round for player 1; any other value only ticks.
                        if (_roundSettings.playerToWinByTime == 1)
                        {
                            IncreaseMissionEndCondition(Mission.EndConditionType.WinRounds, 1);
                            PlayerScored(1, 0, true);
                            EndRound(true);
                        }
                        else if (_roundSettings.playerToWinByTime == 2)
                        {
                            IncreaseMissionEndCondition(Mission.EndConditionType.LoseRounds, 1);
                            PlayerScored(2, 0, true);
                            EndRound(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns whatever mapScript.TryActivateSuddenDeath reports for the current timer. It returns
    /// null in football modes, when sudden death is off in round settings or in a debug build, and
    /// after the round is over.
    /// </summary>
    virtual protected List<SuddenDeathType> HandleSuddenDeath()
    {
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Football)
            return null;

        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Multiplayer)
            if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
                return null;

        List<SuddenDeathType> modifierChange = null;

        if (_roundSettings != null && _roundSettings.suddenDeathEnabled)
        {
            // The GameManager debug switch can turn sudden death off only in a debug build; in a
            // release build this condition is always true.
            if (!_gman.suddenDeathDisabledInDebug || !Debug.isDebugBuild)
            {
                if (!roundOver)
                {
                    // Uses the same floor-compare pattern as the mission timer, so listeners get
                    // one tick per whole second.
                    int previousLeftOver = (int)Mathf.Floor(_suddenDeathTimer);
                    _suddenDeathTimer -= Time.deltaTime;
                    int curLeftOver = (int)Mathf.Floor(_suddenDeathTimer);

                    if (curLeftOver != previousLeftOver)
                    {
                        if (SuddenDeathTimerTick != null)
                        {
                            SuddenDeathTimerTick(curLeftOver);
                        }
                    }

                    // Called every frame while the round runs, with the fractional time left.
                    modifierChange = mapScript.TryActivateSuddenDeath(_suddenDeathTimer);
                }
            }
        }

        return modifierChange;
    }

    virtual public void HelmetHit(int player, bool ai, GameObject helmet)
    {
        // The effect spawns at the helmet for every hit, before any bookkeeping.
        Instantiate(helmetHitEffect, helmet.transform.position, Quaternion.identity);

        // Player numbers other than 1 and 2 set no flag. An AI helmet can set a flag and also be
        // added to the AI list.
        if (player == 1)
            _helmet1Hit = true;
        else if (player == 2)
            _helmet2Hit = true;

        if (ai)
            _aiHelmetsHit.Add(helmet);
    }

	public void ItemCollected(GameObject item)
    {
        // Every pickup counts toward mission and daily challenge progress, whether or not items
        // are a win condition.
        _itemsCollected++;
        IncreaseMissionEndCondition(Mission.EndConditionType.CollectItems, 1);

        // Uses at least rather than equals, so extra pickups after the target still count as a
        // win, but only while the round goes on: one in the slow motion after it is only counted.
        if (_roundSettings.winByCollectingItems && _roundSettings.itemsToCollect <= _itemsCollected && !roundOver)
        {
            IncreaseMissionEndCondition(Mission.EndConditionType.WinRounds, 1);
            PlayerScored(1, _itemsCollected, true);
            EndRound(true);
        }
        else if (_roundSettings.winByCollectingItems)
        {
            // Reports progress toward the item target, with playerWon false.
            PlayerScored(1, _itemsCollected, false);
        }
	}

    public void PlayReplay()
    {
        // Sends a two-part design event path, then replays the most recent recording.
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Replay", "Selected" });

        SingletonBase<GameManager>.Instance.EveryplayManager.PlayLastRecording();
    }

    /// <summary>
    /// Raises GameStarted, counts a play for player 1's chosen car, unpauses and starts recording
    /// unless in demo mode. A car id of 0 means random, so no car gets counted.
    /// </summary>
    public void StartGame()
    {
        Debug.Log("Game started");
        OnGameStateChanged(GameStateEvent.GameStarted);

        if (_gman.matchSettings.p1Car != 0)
        {
            Serializer.Statistics stats = _gman.PlayerData.statistics;

            if (stats != null)
            {
                stats.IncreasePlayTimesToCar(_gman.matchSettings.p1Car);
                SingletonBase<GameManager>.Instance.SaveGame();
            }
        }

        Unpause();

        if (!_gman.matchSettings.demoMode)
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.StartRecording();
        }
    }

    public void Pause()
    {
        _paused = true;
        // The time scale is set to 0 directly and _slowMotionActive is left alone, so Unpause can
        // restore whichever speed was active.
        Time.timeScale = 0;

        if (!_gman.matchSettings.demoMode)
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.PauseRecording(true);
        }

        // Sound effects are muted only when the preference is 1; a missing key reads as 0, so
        // nothing is muted.
        if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
        {
            SingletonBase<AudioManager>.Instance.MuteFX();
        }
    }

    public void Unpause()
    {
        _paused = false;

        // Restores slow motion or normal speed, including the matching fixedDeltaTime.
        if (_slowMotionActive)
        {
            StartSlowMotion();
        }
        else
        {
            StopSlowMotion();
        }

        if (!_gman.matchSettings.demoMode)
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.PauseRecording(false);
        }

        if (PlayerPrefs.GetInt("SoundFXEnabled") == 1)
        {
            SingletonBase<AudioManager>.Instance.UnMuteFX();
        }
    }

    /// <summary>
    /// Counts a play for player 1's car, stops recording, raises GameStarted and rebuilds the
    /// round, unpausing if needed. The football level and helmets chosen after RestartRound are
    /// read by the next level load, because the round above has already loaded its level.
    /// </summary>
    virtual public void Retry()
    {
        if (_gman.matchSettings.p1Car != 0)
        {
            Serializer.Statistics stats = _gman.PlayerData.statistics;

            if (stats != null)
            {
                stats.IncreasePlayTimesToCar(_gman.matchSettings.p1Car);
                SingletonBase<GameManager>.Instance.SaveGame();
            }
        }

        SingletonBase<GameManager>.Instance.EveryplayManager.StopRecording();

        OnGameStateChanged(GameStateEvent.GameStarted);
        RestartRound();

        if (_paused)
        {
            Unpause();
        }

        if (_gman.matchSettings.gameMode == GameMode.Football)
        {
            // Random.Range with ints excludes the upper bound, so the index is 0 to 4.
            int[] levels = { 86, 87, 88, 89, 90 };

            int randomLevelIndex = UnityEngine.Random.Range(0, levels.Length);
            _gman.matchSettings.level = levels[randomLevelIndex];

            if (_gman.currentMission == null)
            {
                // Gives helmet ids from 940 to 965, since the upper bound is excluded; this only
                // happens outside missions.
                int h1 = UnityEngine.Random.Range(940, 966);
                int h2 = UnityEngine.Random.Range(940, 966);
                _gman.matchSettings.p1Helmet = h1;
                _gman.matchSettings.p2Helmet = h2;
            }
        }

        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;
    }

    virtual public void Back()
    {
        SingletonBase<GameManager>.Instance.EveryplayManager.StopRecording();
        // Time.timeScale and fixedDeltaTime are global, so slow motion is stopped before loading
        // the menu to keep it from carrying over.
        StopSlowMotion();
        SceneManager.LoadScene("Menu");
        SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
    }

    public void OnClickWinPrizesSlider()
    {
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Endscreen", "Win Prizes clicked" });

        GameManager gman = SingletonBase<GameManager>.Instance;
        // Replaces the GameManager's initial menu order with Main followed by PrizeMachine, then
        // loads the Menu scene.
        gman.initialMenuOrder.Clear();
        gman.initialMenuOrder.Add(Menus.Main);
        gman.initialMenuOrder.Add(Menus.PrizeMachine);

        StopSlowMotion();
        SceneManager.LoadScene("Menu");
        SingletonBase<GameManager>.Instance.activeScene = Scenes.Menu;
    }

    /// <summary>
    /// Each raiser checks for null so that an event with no subscribers is skipped without
    /// throwing.
    /// </summary>
    protected void OnPlayerScored(int player, int score, bool playerWon)
    {
        if (PlayerScored != null)
            PlayerScored(player, score, playerWon);
    }

    protected void OnGameStateChanged(GameStateEvent gameStateEvent)
    {
        if (GameStateChanged != null)
            GameStateChanged(gameStateEvent);
    }

    protected void OnCarAdded(CarBehavior car)
    {
        if (CarAdded != null)
            CarAdded(car);
    }

    protected void OnCarRemoved(CarBehavior car)
    {
        if (CarRemoved != null)
            CarRemoved(car);
    }

    protected void OnSuddenDeathTimerTick(int secondsLeft)
    {
        if (SuddenDeathTimerTick != null)
        {
            SuddenDeathTimerTick(secondsLeft);
        }
    }

    protected void OnMissionTimerTick(int secondsLeft)
    {
        if (MissionTimerTick != null)
        {
            MissionTimerTick(secondsLeft);
        }
    }

    /// <summary>
    /// Returns the resolved arena id, which for a requested 0 is the randomly chosen level rather
    /// than 0.
    /// </summary>
    virtual protected int LoadLevel(int levelId)
    {
        Arena arena = GetLevelByID(levelId);
        string arenaName = "Level" + arena.id;

        mapScript = (Arena)Instantiate(arena, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        // The lookup runs after the level is created. It finds nothing in levels without a
        // ScoreCounter, and UpdateBgScreen tries again later.
        _scoreCounter = FindObjectOfType<ScoreCounter>();

        return arena.id;
    }

    protected Arena GetLevelByID(int levelId)
    {
        Arena arena = null;
        // The mirror coin flip happens before the level is fetched and is passed to the resource
        // manager.
        bool mirror = Random.value < 0.5f;

        if (levelId == 0)
        {
            int[] levelIds = GetAvailableLevels();
            // Random.Range with ints excludes its upper bound, so any index in the array can be
            // picked.
            levelId = levelIds[Random.Range(0, levelIds.Length)];
            arena = _gman.resourceManager.GetLevel(levelId, mirror);
            Debug.Log("Random level: " + levelId);
        }
        else
        {
            arena = _gman.resourceManager.GetLevel(levelId, mirror);
        }

        // The level counts as mirrored only if the flip said so and the arena allows mirroring.
        LevelMirrored = mirror && arena.mirroringType != LevelMirroringType.None;
        // Registers the resolved id, so a random pick is recorded as the actual level.
        _gman.SetActiveLevel(levelId);

        return arena;
    }

    /// <summary>
    /// Builds the random-level pool from the player's opened levels; in Koth mode, arenas not
    /// allowed there are skipped.
    /// </summary>
    virtual protected int[] GetAvailableLevels()
    {
        List<int> foundLevels = new List<int>();

        bool isKoth = _gman.matchSettings.gameMode == GameMode.Koth;
        int[] currentPoolOfLevels = new int[_gman.PlayerData.openLevelIds.Count];
        // The opened set is copied into an array so it can be indexed, and it keeps the set's
        // enumeration order.
        _gman.PlayerData.openLevelIds.CopyTo(currentPoolOfLevels);

        for (int i = 0; i < currentPoolOfLevels.Length; i++)
        {
            ContentInfo arenaInfo = _gman.resourceManager.GetArenaInfo(currentPoolOfLevels[i]);
            if (isKoth && !arenaInfo.allowedInKothMode)
                continue;

            foundLevels.Add(arenaInfo.id); 
        }

        return foundLevels.ToArray();
    }

    virtual protected ArenaBackground LoadLevelBackground(Arena arena)
    {
        GameObject background = null;
        string backgroundPath = "ArenaBackground";

        LevelTheme theme = arena.theme;

        // A custom theme replaces the arena's own theme only when an active mission has an
        // override with useCustomTheme set.
        if (_gman.currentMission != null && _gman.currentMission.active) 
        {
            if (_gman.currentMission.roundSettingsOverride != null)
            {
                if (_gman.currentMission.roundSettingsOverride.useCustomTheme)
                    theme = _gman.currentMission.roundSettingsOverride.levelTheme;
            }
        }

        switch (theme)
        {
            case LevelTheme.Default:
                backgroundPath = "ArenaBackground";
                break;
            case LevelTheme.Halloween:
                backgroundPath = "ArenaBackgroundHalloween";
                break;
            case LevelTheme.Winter:
                backgroundPath = "ArenaBackgroundWinter";
                break;
            case LevelTheme.Motordrome:
                backgroundPath = "ArenaBackgroundMotordrome";
                break;
            case LevelTheme.Dinosaurs:
                backgroundPath = "ArenaBackgroundDinosaurs";
                break;
            case LevelTheme.Robots:
                backgroundPath = "ArenaBackgroundRobots";
                break;
            case LevelTheme.Football:
                backgroundPath = "ArenaBackgroundFootball";
                break;
            case LevelTheme.China:
                backgroundPath = "ArenaBackgroundChina";
                break;
            case LevelTheme.ChinaNight:
                backgroundPath = "ArenaBackgroundChinaNight";
                break;
            default:
                backgroundPath = "ArenaBackground";
                break;
        }            

        // Instantiating the prefab's ArenaBackground component clones its whole GameObject and
        // returns the component on the copy.
        return (ArenaBackground)Instantiate(_gman.resourceManager.GetLevelAsset(backgroundPath).GetComponent<ArenaBackground>(), Vector3.zero, Quaternion.identity);
    }

    private void LoadLevelForeground(Arena arena)
    {
        // Levels with useForeground off get no foreground, even if the mission sets one.
        if (!arena.useForeground)
            return;

        //Mission specific
        if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.roundSettingsOverride != null && _gman.currentMission.roundSettingsOverride.foreGround != null)
        {
            // The mission's foreground name picks the prefab. An unrecognised name creates
            // nothing, and the return below also skips the theme default.
            string s = _gman.currentMission.roundSettingsOverride.foreGround;

            switch (s)
            {
                case "halloween":
                    _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundHalloween"), Vector3.zero, Quaternion.identity);
                    break;
                case "china":
                    _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundChina"), Vector3.zero, Quaternion.identity);
                    break;
                case "snowrain":
                    _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundSnowrain"), Vector3.zero, Quaternion.identity);
                    break;
                case "fog":
                    _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundFog"), Vector3.zero, Quaternion.identity);
                    break;
                case "blizzard":
                    _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundBlizzard"), Vector3.zero, Quaternion.identity);
                    break;
                case "heartrain":
                    // These three come from Resources under Scene, while the others come through
                    // the resource manager's level assets.
                    _arenaForeGroundObj = (GameObject)Instantiate(Resources.Load("Scene/ArenaForegroundHeartRain"), Vector3.zero, Quaternion.identity);
                    break;
                case "heavyrain":
                    _arenaForeGroundObj = (GameObject)Instantiate(Resources.Load("Scene/ArenaForegroundHeavyRain"), Vector3.zero, Quaternion.identity);
                    break;
                case "turboparticles":
                    _arenaForeGroundObj = (GameObject)Instantiate(Resources.Load("Scene/ArenaForegroundTurboParticles"), Vector3.zero, Quaternion.identity);
                    break;
            }

            return;
        }

        //Default foregrounds
        switch (arena.theme)
        {
            case LevelTheme.Default:
                break;
            case LevelTheme.Halloween:
                _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundHalloween"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.China:
                _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundChina"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.ChinaNight:
                _arenaForeGroundObj = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("ArenaForegroundChina"), Vector3.zero, Quaternion.identity);
                break;
            case LevelTheme.Winter:
                break;
        }
    }

    virtual protected CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition)
    {
        // Passes null for multiplayer, which leaves InitCar to handle a local car.
        return LoadCar(carID, helmetID, player, ai, spawnPosition, null);
    }

    virtual protected CarBehavior LoadCar(int carID, int helmetID, int player, bool ai, Vector3 spawnPosition, Multiplayer multiplayer)
    {
        // A car id of 0 means random. Player 2 under AI and demo mode use the weighted difficulty
        // pick, while everyone else draws from the player's opened cars.
        if (carID == 0)
        {
            if ((player == 2 && _gman.matchSettings != null && _gman.matchSettings.p2AIOn ) || (_gman.matchSettings != null && _gman.matchSettings.demoMode))
            {
                carID = RandomCarIdByDifficulty();
            }
            else
            {
                SerializableSet<int> carPool = SingletonBase<GameManager>.Instance.PlayerData.openCarIds;
                int[] carIds = new int[carPool.Count];
                carPool.CopyTo(carIds);
                carID = GetRandomCarFromPool(carIds);
            }
        }

        if (helmetID == 0)
        {
            // A helmet id of 0 draws uniformly from the player's opened helmets.
            SerializableSet<int> helmetPool = SingletonBase<GameManager>.Instance.PlayerData.openHelmetIds;
            int[] helmetIds = new int[helmetPool.Count];
            helmetPool.CopyTo(helmetIds);
            helmetID = helmetIds[Random.Range(0, helmetIds.Length)];
        }

        CarBehavior carBehavior = (CarBehavior)Instantiate(_gman.resourceManager.GetCar(carID), spawnPosition, Quaternion.identity);

        // InitCar runs before the car is added and announced, so CarAdded listeners get a car that
        // is already set up.
        carBehavior.InitCar(player, helmetID, ai, multiplayer);

        cars.Add(carBehavior);
        OnCarAdded(carBehavior);

        // The active car id is recorded after any random choice, so GameManager stores the
        // resolved id.
        if (player == 1)
        {
            _gman.SetActiveP1Car(carID);
        }
        else if (player == 2)
        {
            _gman.SetActiveP2Car(carID);
        }

        return carBehavior;
    }

    protected int GetRandomCarFromPool(int[] pool)
    {
        int randomIndex = Random.Range(0, pool.Length);
        CarBehavior car = _gman.GetCar(pool[randomIndex]);

        // Draws again until it finds a car whose unlockedBy is not None; each draw is uniform over
        // the pool.
        while (car.unlockedBy == UnlockedBy.None)
        {
            randomIndex = Random.Range(0, pool.Length);
            car = _gman.GetCar(pool[randomIndex]);
        }

        return car.id;
    }

    /// <summary>
    /// Picks a car by cumulative weight from all cars that can be unlocked, sorted by size from
    /// smallest. Every size currently gets weight 1, so the pick is uniform; with 4 cars the total
    /// is 4, and a roll of 2.3 passes 1 and 2 and stops at 3 on the third car.
    /// </summary>
    protected int RandomCarIdByDifficulty()
    {
        List<ContentInfo> poolCopy = new List<ContentInfo>();

        foreach(ContentInfo car in _gman.resourceManager.carContentArray)
        {
            //Can't use cars that cannot be unlocked
            if (car.unlockedBy == UnlockedBy.None)
                continue;

            poolCopy.Add(car);
        }

        poolCopy.Sort((a, b) => a.size.CompareTo(b.size));

        System.Func<int, float> chanceByGameDifficulty;
        int gameDifficulty = SingletonBase<GameManager>.Instance.matchSettings.demoMode ? 6 : _currentGameDifficulty;

        chanceByGameDifficulty = (size) => { return 1.0f; };

        float totalChance = 0;
        foreach (ContentInfo car in poolCopy)
        {
            totalChance += chanceByGameDifficulty(car.size);
        }

        // The float Random.Range includes both ends, so a roll equal to the total still lands on
        // the last car.
        float randomChance = Random.Range(0, totalChance);
        float chanceCount = 0;
        foreach (ContentInfo car in poolCopy)
        {
            chanceCount += chanceByGameDifficulty(car.size);

            if (randomChance <= chanceCount)
            {
                return car.id;
            }
        }

        // This is reached only when no car can be unlocked, and 0 is returned.
        Debug.LogError("Error in choosing random car by game difficulty");
        return 0;
    }

    virtual protected void RemoveCar(GameObject car, float delay)
    {
        CarBehavior carBehavior = car.GetComponent<CarBehavior>();
        // The car is removed from the list and announced at once, while its object lives 0.7
        // seconds longer so the fade can play.
        carBehavior.FadeOut(0.4f, 0.3f);

        cars.Remove(carBehavior);
        OnCarRemoved(carBehavior);
        Destroy(car, 0.7f);
    }

    protected void EndRound(bool gameOver)
    {
        // This is set first so that timer and item win checks stop for the rest of the round.
        roundOver = true;

        CarBehavior playerOne = GetCarByTeam(1);

        if (playerOne != null)
        {
            // The background screen focuses on player 1's helmet if that car still exists, and
            // otherwise shows the whole scene.
            _bgScreenScript.FollowTransform(playerOne.Helmet.transform);
        }
        else
        {
            _bgScreenScript.ViewWholeScene();
        }

        if(_gman.matchSettings.gameMode == GameMode.Koth)
            _gman.AchievementManager.SetAchievementValue(AchievementManager.AchievementType.SurviveTime, (int)_gameTimer);

        OnGameStateChanged(GameStateEvent.RoundEnded);

        StartSlowMotion();

        if (gameOver)
        {
            if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.HasFailed())
            {
                // A failed active mission is retried after the delay, whether or not the game was
                // over. A finished game with no failure ends immediately, while the slow motion
                // keeps running.
                Invoke("Retry", newRoundDelay * slowmotionSpeed);
            }
            else
                EndGame();
        }
        else
        {
            if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.HasFailed())
                Invoke("Retry", newRoundDelay * slowmotionSpeed);
            else
                Invoke("RestartRound", newRoundDelay * slowmotionSpeed); 
        }

        // Game time is stored in milliseconds: 12.5 seconds becomes 12500. Recording stops after a
        // quarter of the next-round delay.
        _gman.EveryplayManager.metadata.gameTime = (int)(_gameTimer * 1000);
        _gman.EveryplayManager.StopRecording(newRoundDelay * slowmotionSpeed / 4f);

        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "hitsound1", "hitsound2", "hitsound3", "hitsound4" }, 2f, 1f, 0f);
        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "CrowdSad", "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01" });
    }

    protected void ResetMission()
    {
        if (_gman.currentMission == null || !_gman.currentMission.active)
            return;

        _gman.currentMission.Reset();
    }

    virtual protected void RestartRound()
    {
        Debug.Log("Restart Round");
        // The old level, cars and background are destroyed first, so the new round builds on an
        // empty scene.
        CleanUpScene();

        roundOver = false;
        // Makes the next UpdateBgScreen try once to play the last recording.
        _viewRecording = true;
        _gameTimer = 0;


        OnGameStateChanged(GameStateEvent.RoundStarted);

        StopSlowMotion();
        _currentGameDifficulty = _gman.PlayerData.gameDifficulty;

        if (!_gman.matchSettings.demoMode)
        {
            SingletonBase<GameManager>.Instance.EveryplayManager.StartRecording();
        }

        // Round settings are read before the mission branch, because the mission timer, sudden
        // death and camera all use them.
        _roundSettings = _gman.GetCurrentRoundSettings();

        GameObject[] collectables = null;
        if (_gman.currentMission != null && _gman.currentMission.active)
        {
            Serializer.Mission mission = _gman.currentMission;

            GameManager.MatchSettings matchSettings = _gman.matchSettings;
            matchSettings.gameMode = mission.gameMode;

            // Koth missions reset their progress at the start of every round.
            if (mission.gameMode == GameMode.Koth)
                mission.Reset();

            _itemsCollected = 0;
            // The in-order index is reset to 0 here, so the in-order branches below read the first
            // pool entry.
            mission.p2PoolIndex = 0;

            // levelIndex stays 0 without a level pool and is later used to choose the collectable
            // layout.
            int levelIndex = 0;
            if (mission.levelPool == null || mission.levelPool.Count == 0)
            {
                // A level of 0 makes GetLevelByID choose a random available level.
                matchSettings.level = 0;
            }
            else
            {
                levelIndex = Random.Range(0, mission.levelPool.Count);
                matchSettings.level = (int)(mission.levelPool[levelIndex]);
            }

            //CARS

            if (mission.carPoolP1 == null || mission.carPoolP1.Count == 0)
            {
                // A car or helmet id of 0 tells LoadCar to pick one at random.
                matchSettings.p1Car = 0;
            }
            else
                matchSettings.p1Car = (int)(mission.carPoolP1[Random.Range(0, mission.carPoolP1.Count)]);

            if (mission.carPoolP2 == null || mission.carPoolP2.Count == 0)
            {
                matchSettings.p2Car = 0;
            }
            else if (mission.summonP2CarsAndHelmetsInOrder && mission.carPoolP2 != null && mission.carPoolP2.Count > 0)
            {
                matchSettings.p2Car = (int)(mission.carPoolP2[mission.p2PoolIndex]);
            }
            else
                matchSettings.p2Car = (int)(mission.carPoolP2[Random.Range(0, mission.carPoolP2.Count)]);

            //HELMETS

            if (mission.helmetPoolP1 != null && mission.helmetPoolP1.Count > 0)
            {
                matchSettings.p1Helmet = (int)(mission.helmetPoolP1[Random.Range(0, mission.helmetPoolP1.Count)]);
            }
            else
                matchSettings.p1Helmet = 0;

            if (mission.helmetPoolP2 != null && mission.helmetPoolP2.Count > 0)
            {
                if (mission.summonP2CarsAndHelmetsInOrder)
                    matchSettings.p2Helmet = (int)(mission.helmetPoolP2[mission.p2PoolIndex]);
                else
                    matchSettings.p2Helmet = (int)(mission.helmetPoolP2[Random.Range(0, mission.helmetPoolP2.Count)]);
            }
            else
                matchSettings.p2Helmet = 0;

            //ROUND SETTINGS

            _missionTimerEnabled = _roundSettings.winByTime;
            // The end time is in the same seconds as _gameTimer, which starts from 0 each round.
            _missionEndTime = _roundSettings.winTime;

            if (_missionTimerEnabled)
            {
                if (MissionTimerTick != null)
                {
                    // Announces the starting value, truncated to whole seconds, before any frame
                    // ticks.
                    MissionTimerTick((int)_missionEndTime);
                }
            }

            if (mission.roundSettingsOverride != null)
            {
                // Mission gravity replaces the default only when the mission has an override.
                Physics2D.gravity = new Vector2(0, mission.roundSettingsOverride.gravity);

                if (mission.roundSettingsOverride.headLightsOn)
                {
                    Instantiate(Resources.Load("Effects/BeamOfLight"), Vector3.zero, Quaternion.identity);
                }
            }
            else
            {
                Physics2D.gravity = new Vector2(0, _defaultGravity);
            }

            //COLLECTABLES

            if (mission.collectableLayouts != null && mission.collectableLayouts.Length > 0)
            {
                // The layout index is clamped to the last layout; for example, level index 3 with
                // 2 layouts uses layout 1.
                int index = Mathf.Min(levelIndex, mission.collectableLayouts.Length - 1);

                // The layout's children only supply spawn positions; the layout object is
                // destroyed once the collectables are created.
                GameObject layout = (GameObject)Instantiate(Resources.Load("SceneObjects/ObjectLayouts/" + mission.collectableLayouts[index]), Vector3.zero, Quaternion.identity);
                UnityEngine.Object collectableObject = Resources.Load("Level Items/" + mission.collectableObject);

                collectables = new GameObject[layout.transform.childCount];

                int j = 0;
                foreach (Transform t in layout.transform)
                {
                    GameObject collectable = (GameObject)Instantiate(collectableObject, t.position, Quaternion.identity);
                    collectables[j] = collectable;
                    j++;
                }

                Destroy(layout);

                if (mission.collectablesSpawnInOrder)
                {
                    // In-order spawning is handed to a CollectableHandler added to this object,
                    // which gets the full array.
                    CollectableHandler ch = this.gameObject.AddComponent<CollectableHandler>();
                    ch.collectables = collectables;
                }
            }
        }
        else
        {
            Physics2D.gravity = new Vector2(0, _defaultGravity);
        }

        // The level must load first, because the background, foreground and spike walls all depend
        // on mapScript.
        LoadLevel(_gman.matchSettings.level);
        _arenaBackgroundScript = LoadLevelBackground(mapScript);
        _bgScreenObj.transform.position = _arenaBackgroundScript.GetScreenPosition();
        LoadLevelForeground(mapScript);

        // The spike walls sit at x = -275 and x = 275 and are parented to the level, so destroying
        // the level removes them.
        GameObject spikeWallLeft = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("SpikeWallLeft"), new Vector3(-275f, 0.0f, 0.0f), Quaternion.identity);
        spikeWallLeft.transform.parent = mapScript.gameObject.transform;

        GameObject spikeWallRight = (GameObject)Instantiate(_gman.resourceManager.GetLevelAsset("SpikeWallRight"), new Vector3(275f, 0.0f, 0.0f), Quaternion.identity);
        spikeWallRight.transform.parent = mapScript.gameObject.transform;

        SingletonBase<AudioManager>.Instance.SetEffectFloat("ambientVol", 0f);

        // Priority for the sudden death start is the debug override, then round settings, then the
        // level, then the GameManager default.
        if (_gman.overrideSuddenDeathTimeInDebug && Debug.isDebugBuild)
        {
            _suddenDeathTimer = _gman.suddenDeathTime;
        }
        else if (_roundSettings.overrideSuddenDeathTime)
        {
            _suddenDeathTimer = _roundSettings.suddenDeathTime;
        }
        else if (mapScript.overrideSuddenDeathTime)
        {
            _suddenDeathTimer = mapScript.suddenDeathTime;
        }
        else
        {
            _suddenDeathTimer = _gman.suddenDeathTime;
        }

        if (SuddenDeathTimerTick != null)
        {
            // The announced start value is the timer's, whichever source set it above.
            SuddenDeathTimerTick((int)_suddenDeathTimer);
        }

        // Collectables were spawned before the level existed, so they are parented to it here.
        // When mirrored, x is negated; for example, 120 becomes -120.
        if (collectables != null)
        {
            foreach (GameObject g in collectables)
            {
                if (g == null)
                    continue;

                g.transform.parent = mapScript.gameObject.transform;

                if (LevelMirrored)
                {
                    g.transform.position = new Vector3(-g.transform.position.x, g.transform.position.y, g.transform.position.z);
                }
            }
        }

        //ITEM SPAWNERS
        if (mapScript.ItemSpawnerHolder != null)
        {
            // A mission's custom spawner layout replaces the level's spawners, but only in levels
            // that have a spawner holder.
            Mission mission = SingletonBase<GameManager>.Instance.currentMission;
            if (mission != null && string.IsNullOrEmpty(mission.customItemSpawnerLayoutName) == false)
            {
                mapScript.ItemSpawnerHolder.SetActive(false);

                //Custom item spawner layout
                GameObject layout = (GameObject)Instantiate(Resources.Load("SceneObjects/ObjectLayouts/" + mission.customItemSpawnerLayoutName), Vector3.zero, Quaternion.identity);
                layout.transform.SetParent(mapScript.transform);
            }
        }

        //CAMERA

        _levelCamera.transform.parent = null;
        // The camera is detached first. Bottom and Motordrome positions set it here, and any other
        // value keeps the camera where it was.
        if (mapScript.cameraPosition == LevelCameraPosition.Bottom)
        {
            _levelCamera.transform.position = new Vector3(0, _cameraHeight, -10);
        }
        else if (mapScript.cameraPosition == LevelCameraPosition.Motordrome)
        {
            // Motordrome levels place the camera a third of the camera height below centre.
            _levelCamera.transform.position = new Vector3(0, -_cameraHeight * 0.33f, -10);
        }
        _levelCamera.transform.rotation = Quaternion.identity;

        // The camera parents to the child named DromeParts. If there is none, the parent stays
        // null and localPosition puts the camera at world (0, 0, -10).
        if (_roundSettings.anchorCameraToRotatingLevel)
        {
            Transform dromeParts = null;

            foreach (Transform transform in mapScript.transform)
            {
                if (transform.name == "DromeParts")
                {
                    dromeParts = transform;
                    break;
                }
            }

            _levelCamera.transform.parent = dromeParts;
            _levelCamera.transform.localPosition = new Vector3(0, 0, -10);
        }

        if (_roundSettings.upsideDownCamera)
        {
            // Adds 180 degrees to the roll after any anchoring, turning the view upside down.
            Vector3 currentRotation = _levelCamera.transform.rotation.eulerAngles;
            currentRotation.z += 180;
            _levelCamera.transform.eulerAngles = currentRotation;
        }
    }

    virtual protected void EndGame()
    {
        OnGameStateChanged(GameStateEvent.GameEnded);
        // Statistics are updated through a hook that subclasses override; the base version does
        // nothing.
        UpdatePlayerStatistics();
        Debug.Log("Game ended!");
    }

    /// <summary>
    /// Destroys the cars, the level and the background and foreground objects so that RestartRound
    /// can rebuild them.
    /// </summary>
    private void CleanUpScene()
    {
        CleanUpCars();

        if (mapScript != null)
        {
            Destroy(mapScript.gameObject);
            mapScript = null;
        }

        if (_arenaBackgroundScript != null)
        {
            Destroy(_arenaBackgroundScript.gameObject);
            _arenaBackgroundScript = null;
        }

        if (_arenaForeGroundObj != null)
        {
            Destroy(_arenaForeGroundObj);
            _arenaBackgroundScript = null;
        }
    }

    virtual protected void CleanUpCars()
    {
        // The cars are destroyed without raising CarRemoved, unlike RemoveCar.
        foreach (CarBehavior car in cars)
        {
            Destroy(car.gameObject);
        }

        cars.Clear();
    }

    /// <summary>
    /// The state driving the background screen: a one-shot flag for playing the recording, a
    /// countdown to the next target change, and the index of the current target.
    /// </summary>
    private bool _viewRecording;
    private float _timeUntilCameraTargetChange;
    private int _cameraTarget;
    private GameObject _cameraTarget1;
    private GameObject _cameraTarget2;

    /// <summary>
    /// Called with real frame time. It plays the last recording once per round, then picks what the
    /// background screen follows: a high helmet first, otherwise a target that rotates every 3
    /// seconds.
    /// </summary>
    private void UpdateBgScreen(float dt)
    {
        if (_viewRecording)
        {
            if (_bgScreenScript.CanShowRecording())
            {
                _bgScreenScript.StartPlayback();
                _timeUntilCameraTargetChange = _bgScreenScript.GetRecordingDuration();
                Debug.Log("Playing recorded footage for " + _timeUntilCameraTargetChange + " Seconds");
            }
            _viewRecording = false;
        }

        // With no cars there is no helmet to check and no target cycle runs.
        if (cars.Count == 0)
            return;

        CarBehavior highestHelmetBehavior = null;
        Vector3 highestHelmetPosition = Vector3.zero;
        // The search starts at y = 0, so only helmets above 0 can be chosen.
        foreach (CarBehavior carBehavior in cars)
        {
            if (carBehavior.Helmet != null)
            {
                if (carBehavior.Helmet.position.y > highestHelmetPosition.y)
                {
                    highestHelmetPosition = carBehavior.Helmet.position;
                    highestHelmetBehavior = carBehavior;
                }
            }
        }

        //HIGHEST HELMET, PRIORITY CAMERA TARGET
        if (highestHelmetPosition.y > GlobalConstants.LevelHeightInPixels / 2f)
        {
            // A helmet above half the level height takes over the screen. The countdown is held at
            // 1, so the cycle resumes only a second after the helmet drops.
            _hasPriorityTarget = true;
            _timeUntilCameraTargetChange = 1;
            _bgScreenScript.FollowTransform(highestHelmetBehavior.Helmet.transform);
        }

        _timeUntilCameraTargetChange -= dt;

        // Every 3 seconds the target moves on. Football alternates between the whole scene and the
        // ball, and other modes cycle through the whole scene, car 1 and car 2.
        if (_timeUntilCameraTargetChange <= 0)
        {
            _timeUntilCameraTargetChange = 3;
            _cameraTarget++;

            if (_gman.matchSettings.gameMode == GameMode.Football)
            {
                if (_scoreCounter == null)
                {
                    // The ScoreCounter is looked up again here, because the one from LoadLevel can
                    // be null.
                    _scoreCounter = FindObjectOfType<ScoreCounter>();
                }

                if (_cameraTarget > 1)
                    _cameraTarget = 0;

                if (_cameraTarget == 0)
                {
                    _bgScreenScript.ViewWholeScene();
                }
                else if (_cameraTarget == 1 && _scoreCounter != null)
                {
                    GameObject ball = _scoreCounter.ball;
                    if (ball != null)
                    {
                        _bgScreenScript.FollowTransform(ball.transform);
                    }
                }
            }
            else
            {
                if (_cameraTarget > 2)
                    _cameraTarget = 0;

                if (_cameraTarget == 0)
                {
                    _bgScreenScript.ViewWholeScene();
                }
                else if (_cameraTarget == 1)
                {
                    CarBehavior carOne = GetCarByTeam(1);
                    if (carOne != null)
                    {
                        _bgScreenScript.FollowTransform(carOne.Helmet.transform);
                    }
                }
                else if (_cameraTarget == 2)
                {
                    CarBehavior carTwo = GetCarByTeam(2);
                    if (carTwo != null)
                    {
                        _bgScreenScript.FollowTransform(carTwo.Helmet.transform);
                    }
                }
            }
        }
    }

    private bool _hasPriorityTarget;

    /// <summary>
    /// Returns the first car whose player number matches, or null if there is none.
    /// </summary>
    CarBehavior GetCarByTeam(int team)
    {
        foreach (CarBehavior car in cars)
        {
            if (car.GetPlayer() == team)
            {
                return car;
            }
        }

        return null;
    }

    protected void StartSlowMotion()
    {
        _slowMotionActive = true;
        Time.timeScale = slowmotionSpeed;
        // Dividing by (1 / speed) is multiplying by speed: 0.02 at a speed of 0.25 gives 0.005.
        // This keeps the same physics steps per real second, so motion stays smooth.
        Time.fixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime / (1f / slowmotionSpeed);
    }

    protected void StopSlowMotion()
    {
        _slowMotionActive = false;
        Time.timeScale = 1f;
        // Restores the normal time scale and the base fixed step from GlobalConstants.
        Time.fixedDeltaTime = Utils.GlobalConstants.FixedDeltaTime;
    }

    /// <summary>
    /// A hook called every Update before the hit flags are cleared; subclasses put their round
    /// scoring here.
    /// </summary>
    virtual protected void HandleHits()
    {
    }

    virtual protected void UpdatePlayerStatistics()
    {
    }

    //SERIALIZER->MISSION RELATED

    public void IncreaseMissionEndCondition(Mission.EndConditionType type, int amount)
    {
        // The same increase goes to the active mission and to the current daily challenge, each
        // only if it exists.
        GameManager gman = SingletonBase<GameManager>.Instance;

        if (gman.currentMission != null && gman.currentMission.active)
        {
            gman.currentMission.IncreaseConditionTypeBy(type, amount);
        }

        if (gman.CurrentDailyChallenge != null)
        {
            gman.CurrentDailyChallenge.IncreaseConditionTypeBy(type, amount);
        }
    }

    public void SetMissionEndConditionUpTo(Mission.EndConditionType type, int amount)
    {
        // Passes the set-up-to value on to the active mission and the daily challenge, each only
        // if present.
        GameManager gman = SingletonBase<GameManager>.Instance;

        if (gman.currentMission != null && gman.currentMission.active)
        {
            gman.currentMission.SetConditionTypeUpTo(type, amount);
        }

        if (gman.CurrentDailyChallenge != null)
        {
            gman.CurrentDailyChallenge.SetConditionTypeUpTo(type, amount);
        }
    }

    public void AddToGameTimer(int add)
    {
        // Moves the mission end time, so adding 10 gives the player 10 more seconds; the next
        // Update ticks the new value.
        _missionEndTime += add;
    }
}
