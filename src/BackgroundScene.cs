/*
 * Runs an endless demo match behind the menus. Start or PlayBGScene writes the level, game mode
 * and demo flag into the GameManager's match settings, clears the current mission's active flag,
 * sets up the camera and background screen, restarts the round and loads one car each for players
 * 1 and 2. Update then handles AI helmet hits, adds a car every few seconds to whichever side has
 * fewer, and lerps the camera toward the height chosen by MoveCamera. Cars and helmets are always
 * drawn at random from sceneHelmets and sceneCars, so both arrays must be filled before any spawn.
 */
using UnityEngine;
using Utils;
using UnityEngine.UI;
using Serializer;
using System.Collections.Generic;
using System;

public class BackgroundScene : BaseScene
{
    /// <summary>
    /// Used by Start unless the current mission pool is one of the stadium pools listed there;
    /// PlayBGScene ignores it and takes its arena ID as an argument.
    /// </summary>
    public int bgLevelID = 7;                    // The arena that this background scene should be 
    public GameMode gameMode = GameMode.Koth; // Gamemode
    public float cameraMoveTime = 0.3f;          // Seconds it takes to move camera up or down

    public ParticleSystem menuHelmetHitEffect;

    public HelmetID[] sceneHelmets;
    public CarID[] sceneCars;

    /// <summary>
    /// Counts down in Update: the first extra car comes 3 seconds after start, later ones every
    /// _spawnInterval, or after _noOpponentsLeftSpawnDelay when SpawnCar finds no clear spot.
    /// </summary>
    float _spawnTimer = 3f;
    float _spawnInterval = 3f;
    float _noOpponentsLeftSpawnDelay = 1f;

    // Camera
    private float _cameraTargetPosition; // Cached here for lerping, value set by pressing key
    /// <summary>
    /// Camera y at the last MoveCamera call, where the lerp in Update starts; it stays 0 until
    /// MoveCamera is first called.
    /// </summary>
    private float _cameraStartPosition;

    // Original position for camera
    private float _originalCameraHeight;

    private float _cameraTimer; // Timer used for lerping
    // Use this for initialization
    protected override void Awake()
    {
        // Call the awake of BaseScene
        base.Awake();
    }

    protected override void Start()
    {
        // Settings are written first, then the camera and background screen are set up, then the
        // round is restarted, and only after that are the two cars loaded; PlayBGScene keeps the
        // same order.
        _gman = SingletonBase<GameManager>.Instance;
        _gman.matchSettings.level = bgLevelID;
        // If we're in a stadium mission pool then set the level to that (this is done to make stadiums have different arenas)

        if(_gman.CurrentMissionPool != null)
        {
            // Pool types not listed here keep bgLevelID.
            switch (_gman.CurrentMissionPool.id)
            {
                case MissionPoolType.ClassicStadium:
                    _gman.matchSettings.level = 1;
                    break;
                case MissionPoolType.DinosaursStadium:
                    _gman.matchSettings.level = 77;
                    break;
                case MissionPoolType.AliensStadium:
                    _gman.matchSettings.level = 41;
                    break;
                case MissionPoolType.HalloweenStadium:
                    _gman.matchSettings.level = 54;
                    break;
                case MissionPoolType.ChristmasStadium:
                    _gman.matchSettings.level = 61;
                    break;
                case MissionPoolType.MotordromeStadium:
                    _gman.matchSettings.level = 52;
                    break;
                case MissionPoolType.RobotsStadium:
                    _gman.matchSettings.level = 99;
                    break;
            }
        }

        _gman.matchSettings.gameMode = gameMode;
        _gman.matchSettings.demoMode = true;


        // null safety
        if(_gman.currentMission != null)
        {
            _gman.currentMission.active = false;
        }

        _originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        // Resting camera height is half the level height minus the camera's target orthographic
        // height, e.g. 720 / 2 - 300 = 60; since _cameraTimer starts at 0, Update's first lerp
        // runs from 0 up to this value.
        _originalCameraHeight = GlobalConstants.LevelHeightInPixels / 2 - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;
        // The BgScreen component is taken from the child named BgScreenCamera of the loaded
        // prefab, so that child must exist.
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.FindChild("BgScreenCamera").GetComponent<BgScreen>();
        
        // Initialize variables and spawn players
        RestartRound();

        // Integer Random.Range excludes its upper bound, so indices run from 0 to Length - 1; an
        // empty array gives index 0 and the lookup throws.
        int playerHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int playerCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);

        // The second car draws its own indices, so the two starting cars can differ.
        int aiHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int aiCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);

        // Spawn players
        LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 1, true, mapScript.SpawnPositionP1);
        LoadCar((int)sceneCars[aiCarIndex], (int)sceneHelmets[aiHelmetIndex], 2, true, mapScript.SpawnPositionP2);
    }

    /// <summary>
    /// Going up targets twice the sum of half the level height and the ortho height, e.g. (360 +
    /// 300) * 2 = 1320; going down returns to the resting height. Recording the current y and
    /// zeroing the timer restarts the lerp from wherever the camera is, even mid-move.
    /// </summary>
    public void MoveCamera(bool up)
    {
        if (up)
        {
            _cameraTargetPosition = (GlobalConstants.LevelHeightInPixels / 2 + _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2;
        }
        else
        {
            _cameraTargetPosition = _originalCameraHeight;
        }

        _cameraStartPosition = _levelCamera.transform.position.y;
        _cameraTimer = 0;
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Hits gathered since the last frame are handled before the flags and list are cleared, so
        // each hit is acted on once.
        HandleHits();

        // Clear hits for this frame
        _helmet1Hit = false;
        _helmet2Hit = false;
        _aiHelmetsHit.Clear();

        // Timer for true spawning
        if (_gman.matchSettings.gameMode != GameMode.Football)
        {
            _spawnTimer -= Time.deltaTime;
        }

        if (_spawnTimer <= 0f)
        {
            _spawnTimer = _spawnInterval;

            // Cars are counted by player number; a car with any other number counts for neither
            // side.
            int player1Cars = 0, player2Cars = 0;

            foreach (CarBehavior car in cars)
            {
                if (car.GetPlayer() == 2)
                    player2Cars++;
                else if (car.GetPlayer() == 1)
                    player1Cars++;
            }

            // The side with fewer cars gets the new one and a tie goes to player 1, e.g. 2 and 2
            // spawns for player 1, 3 and 2 for player 2.
            if (player1Cars > player2Cars)
                SpawnCar(2);
            else
                SpawnCar(1);
        }

        // Update camera position
        if (_cameraTimer < cameraMoveTime)
        {
            // Once the timer reaches cameraMoveTime the camera is set exactly onto the target, and
            // this block then stays idle until MoveCamera zeroes the timer again.
            _cameraTimer += Time.deltaTime;

            if (_cameraTimer >= cameraMoveTime)
            {
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, _cameraTargetPosition, _levelCamera.transform.position.z);
                _cameraHeight = _cameraTargetPosition;
            }
            else
            {
                // Linear interpolation: with cameraMoveTime 0.3, start 60 and target 1320, after
                // 0.15 s the camera is at 60 + 0.5 * 1260 = 690; _cameraHeight is kept equal to
                // the camera y.
                float newPosition = _cameraStartPosition + (_cameraTimer / cameraMoveTime) * (_cameraTargetPosition - _cameraStartPosition);
                _levelCamera.transform.position = new Vector3(_levelCamera.transform.position.x, newPosition, _levelCamera.transform.position.z);
                _cameraHeight = newPosition;
            }
        }
    }

    /// <summary>
    /// Only AI helmet hits are acted on: the parent of each hit helmet is the car object passed to
    /// RemoveCar. The player 1 and 2 hit flags are not read here.
    /// </summary>
    protected override void HandleHits()
    {
        if (_aiHelmetsHit.Count > 0)
        {
            foreach (GameObject helmet in _aiHelmetsHit)
            {
                GameObject carObject = helmet.transform.parent.gameObject;
                RemoveCar(carObject, 1f);
            }
        }
    }

    /// <summary>
    /// Restarts the round without loading cars; the timed spawning in Update keeps adding them.
    /// </summary>
    public override void Retry()
    {
        RestartRound();
    }

    /// <summary>
    /// Both players get the same car and helmet indices, so the two cars start as a matching pair.
    /// </summary>
    public void LoadBGCars()
    {
        int playerHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int playerCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
        LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 1, true, mapScript.SpawnPositionP1);
        LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 2, true, mapScript.SpawnPositionP2);
    }

    /// <summary>
    /// Loads car ID 0 with helmet ID 0 for both players at their spawn positions.
    /// </summary>
    public void LoadRandomCars()
    {
        // Spawn players
        LoadCar(0, 0, 1, true, mapScript.SpawnPositionP1);
        LoadCar(0, 0, 2, true, mapScript.SpawnPositionP2);
    }

    /// <summary>
    /// Same setup as Start, but the arena and game mode come from the arguments, the mission pool
    /// mapping is skipped, and both starting cars share one random car and helmet pick.
    /// </summary>
    public void PlayBGScene(int arenaID, GameMode gameMode, HelmetID[] helmets, CarID[] cars)
    {
        // The given helmets and cars are the scene's from now on, for the later spawns too.
        sceneHelmets = helmets;
        sceneCars = cars;
        _gman = SingletonBase<GameManager>.Instance;
        _gman.matchSettings.level = arenaID;
        _gman.matchSettings.gameMode = gameMode;
        _gman.matchSettings.demoMode = true;

        // null safety
        if (_gman.currentMission != null)
        {
            _gman.currentMission.active = false;
        }

        _originalFixedDeltaTime = GlobalConstants.FixedDeltaTime;
        helmetHitEffect = menuHelmetHitEffect;
        _levelCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        _originalCameraHeight = GlobalConstants.LevelHeightInPixels / 2 - _levelCamera.GetComponent<CameraResizer>().TargetOrthoHeight();
        _cameraHeight = _originalCameraHeight;
        _cameraTargetPosition = _originalCameraHeight;
        _bgScreenObj = (GameObject)Instantiate(Resources.Load("Scene/BgScreen"), Vector3.zero, Quaternion.identity);
        _bgScreenScript = _bgScreenObj.transform.FindChild("BgScreenCamera").GetComponent<BgScreen>();

        // Initialize variables and spawn players
        RestartRound();

        int playerHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
        int playerCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);

        // Spawn players
        LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 1, true, mapScript.SpawnPositionP1);
        LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 2, true, mapScript.SpawnPositionP2);
    }

    /// <summary>
    /// Keeps only the map's free positions with no collider on layer 9 within 50 units, picks one
    /// at random and loads a random car and helmet there for the given player; player numbers other
    /// than 1 or 2 load nothing.
    /// </summary>
    private void SpawnCar(int player)
    {
        List<Vector3> freeSpawnPositions = new List<Vector3>();

        List<Vector3> freePositions = mapScript.GetFreeSpawnPositions();

        int layerMask = 1 << 9;

        foreach (Vector3 pos in freePositions)
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, 50f, layerMask);

            if (colliders.Length == 0)
            {
                freeSpawnPositions.Add(pos);
            }
        }

        // With no clear spot the timer is set to the 1-second retry delay instead of the full
        // interval, and the side is chosen again on the retry.
        if (freeSpawnPositions.Count == 0)
        {
            // Try to spawn cars later
            _spawnTimer = _noOpponentsLeftSpawnDelay;
            return;
        }

        int i = UnityEngine.Random.Range(0, freeSpawnPositions.Count);

        if (player == 1)
        {
            int playerHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int playerCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
            
            // Spawn players
            LoadCar((int)sceneCars[playerCarIndex], (int)sceneHelmets[playerHelmetIndex], 1, true, freeSpawnPositions[i]);
        }
        else if (player == 2)
        {
            int aiHelmetIndex = UnityEngine.Random.Range(0, sceneHelmets.Length);
            int aiCarIndex = UnityEngine.Random.Range(0, sceneCars.Length);
            // Spawn players
            LoadCar((int)sceneCars[aiCarIndex], (int)sceneHelmets[aiHelmetIndex], 2, true, freeSpawnPositions[i]);
        }
    }
}
