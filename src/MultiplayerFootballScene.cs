/*
 * Runs networked two-player football on top of FootballScene using Unity's networking layer. The
 * server waits for players, restarts the round and runs SpawnCars. SpawnCars builds one car per
 * player, sends every client the car and helmet ids by RPC and waits until each client reports
 * readyForCars. It then spawns the cars over the network and unpauses. Clients load the same level
 * mirrored, with blue and red sprites swapped and the background flipped, and drop their local
 * ball objects. Out-of-bounds respawns and goal scoring split into server and client paths, with
 * the server passing goals on by RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Utilities = MultiplayerUtilities;
using System.Linq;

public partial class MultiplayerFootballScene : FootballScene
{
    public bool WaitForPlayers { get; set; }

    protected override void Awake()
    {
        // Set before base.Awake runs, so anything it reads from multiplayerSettings already sees
        // Football.
        SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode = GameManager.MultiplayerMode.Football;
        base.Awake();
    }

    protected override void Start()
    {
        // Only Initialize is called, so nothing here starts a round on a client; only the server
        // restarts it, once players are initialized.
        base.Initialize();

        if (NetworkServer.active)
        {
            StartCoroutine(WaitForClientsAndRestartRound());
        }
    }

    IEnumerator WaitForClientsAndRestartRound()
    {
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        RestartRound();

        if (NetworkServer.active)
        {
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Wifi soccer", "Game Started" }, 0f);
            AnalyticsController.FlurryEvent("WIFI_SOCCER", new Dictionary<string, string>() { { "event", "game_start" } }); //flurry
        }

        // RestartRound starts SpawnCars, which reaches its first wait before returning, so this
        // Pause comes before the Unpause that SpawnCars issues when every client is ready.
        Pause();
    }

    public override void Retry()
    {
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Wifi Soccer Game End", "Retry selected" }, 0f);

        AnalyticsController.FlurryEvent("WIFI_SOCCER_GAME_END", new Dictionary<string, string>() { { "event", "retry_selected" } }); //flurry


        // The pending ball explode and hide coroutines are stopped so they do not run into the
        // retried round.
        if (_explodeWithDelayRoutine != null)
        {
            StopCoroutine(_explodeWithDelayRoutine);
        }
        if (_hideBallWithDelayRoutine != null)
        {
            StopCoroutine(_hideBallWithDelayRoutine);
        }

        StartCoroutine(WaitForPlayersAndRetry());
    }

    public void ClientLoadNewLevel()
    {
        RestartRound();
    }

    private IEnumerator SpawnCars()
    {
        bool clientsReadyForCars = false;
        var players = MyNetworkManager.Players;
        List<CarBehavior> cars = new List<CarBehavior>();
        List<int> helmets = new List<int>();
        for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];
            int playerNumber = i + 1;
            // Every player gets car 118 and a random helmet; Unity's integer Random.Range gives
            // ids 940 to 965.
            int carID = 118;
            int helmetID = Random.Range(940, 966);
            // Player 1 uses the P1 spawn and every later player the P2 spawn.
            Vector3 spawnPosition =
                playerNumber == 1 ? mapScript.SpawnPositionP1 : mapScript.SpawnPositionP2;
            var car = initializeCar(carID, helmetID, playerNumber, spawnPosition);
            cars.Add(car);
            helmets.Add(helmetID);
        }
        // A respawn (TryToSpawn) takes its car from the match settings, which a client gets from the
        // RPC below; the host keeps the round's cars there too.
        _gman.matchSettings.p1Car = cars[0].id;
        // Reading cars[1] and helmets[1] needs at least two players.
        _gman.matchSettings.p2Car = cars[1].id;
        _gman.matchSettings.p1Helmet = helmets[0];
        _gman.matchSettings.p2Helmet = helmets[1];
        MyNetworkManager.ClientPlayers.ForEach(x => x.CallRpcPrepareClientForRound(mapScript.id, false, cars[0].id, cars[1].id, helmets[0], helmets[1], false));

        while (!clientsReadyForCars)
        {
            yield return null;
            // Checked once per frame until no client player still has readyForCars false.
            clientsReadyForCars = !
                MyNetworkManager.ClientPlayers.Where(x => !x.readyForCars)
                .Any();
        }
        // The flags are cleared so the next round waits for fresh confirmations.
        MyNetworkManager.Players.ForEach(x => x.readyForCars = false);
        // Cars are spawned on the network only after every client has prepared for them.
        cars.ForEach(x => NetworkServer.Spawn(x.gameObject));
        Unpause();
    }

    private CarBehavior initializeCar(int carID, int helmetID, int playerNumber, Vector3 spawnPosition)
    {
        // Cars are loaded without AI and tied to the network player at the same index as their
        // player number.
        CarBehavior car = LoadCar(carID, helmetID, playerNumber, false, spawnPosition, MyNetworkManager.Players[playerNumber - 1]);

        var carObject = car.gameObject;
        var networkIdentity = carObject.AddComponent<NetworkIdentity>();
        // Local player authority and the sync transform are set up on each car.
        networkIdentity.localPlayerAuthority = true;
        var syncTransform = carObject.AddComponent<AdvancedSyncTransform>();

        // The asset id comes from "Car1" or "Car2", so each car is registered under a fixed id per
        // player number.
        ClientScene.RegisterPrefab(carObject, NetworkHash128.Parse("Car" + playerNumber));
        syncTransform.playerNumber = playerNumber;
        return car;
    }

    public override void CarOutOfBounds(Transform car)
    {
        if (NetworkServer.active)
        {
            // The coroutine runs to its first wait at once, so it reads the player number from the
            // car before RemoveCar destroys it.
            StartCoroutine(TryToSpawn(car));
            RemoveCar(car.gameObject, 0);
        }
    }

    /// <summary>
    /// The delay argument is ignored: the car leaves the list and is destroyed on the network
    /// immediately.
    /// </summary>
    protected override void RemoveCar(GameObject car, float delay = 1)
    {
        CarBehavior cb = car.GetComponent<CarBehavior>();
        cars.Remove(cb);
        OnCarRemoved(cb);

        NetworkServer.Destroy(car);
    }

    protected override int LoadLevel(int levelId)
    {
        base.LoadLevel(levelId);

        foreach (Transform tf in mapScript.GetComponentsInChildren<Transform>())
        {
            var networkTag = tf.GetComponent<NetworkTag>();
            // Objects tagged Football become networked objects on the server and are destroyed in
            // the client's local level.
            if(networkTag != null && networkTag.Tag == "Football")
            {
                if (NetworkServer.active)
                {
                    var netTransform = tf.gameObject.AddComponent<AdvancedSyncTransform>();
                    netTransform.NetworkoriginalRotation = tf.transform.rotation.eulerAngles.z;
                    tf.gameObject.AddComponent<NetworkIdentity>();
                    var prefabName = networkTag.Tag;
                    ClientScene.RegisterPrefab(tf.gameObject, NetworkHash128.Parse(prefabName));
                    NetworkServer.Spawn(tf.gameObject);
                }
                else
                {
                    Destroy(tf.gameObject);
                }
            }

            //turn the sides of the map the clients will see
            if(!NetworkServer.active)
            {
                SpriteRenderer renderer = tf.GetComponent<SpriteRenderer>();

                //if this object is a sprite
                if(renderer != null)
                {
                    string spritename = string.Empty;
                    Sprite sprite = null;

                    // The first of "blue" or "red" found in the name is swapped, for example
                    // "goal_blue" becomes "goal_red". A name containing both only has "blue"
                    // replaced.
                    if (renderer.sprite.name.Contains("blue"))
                    {
                        spritename = renderer.sprite.name.Replace("blue", "red");
                        sprite = SingletonBase<AssetManager>.Instance.GetSprite(spritename);
                    }
                    else if (renderer.sprite.name.Contains("red"))
                    {
                        spritename = renderer.sprite.name.Replace("red", "blue");
                        sprite = SingletonBase<AssetManager>.Instance.GetSprite(spritename);
                    }

                    // The sprite is swapped and flipped only if the asset manager returns the
                    // renamed sprite.
                    if(sprite != null)
                    {
                        renderer.sprite = sprite;
                        renderer.flipX = !renderer.flipX;
                    }
                }
            }
            
        }

        // Returns the levelId passed in, not the value from base.LoadLevel.
        return levelId;
    }

    protected override void RestartRound()
    {
        SSHelper.LoadInterstitial();

        RestartRoundWithoutSpawning();

        // The football sound state is reset on every peer, while cars are spawned only by the
        // server.
        HandleFootballSoundReset();

        if (NetworkServer.active)
        {
            StartCoroutine(SpawnCars());
        }
    }

    protected override void HandleHits()
    {
        // Only one goal is handled per call, and player 1's goal is checked first. Reaching
        // MatchLength calls EndGame before OnPlayerScored is told that the match ended.
        if (_p1Goal)
        {
            bool end = false;
            if (SingletonBase<GameManager>.Instance.footballScore1 >= MatchLength)
            {
                end = true;
                EndGame();
            }
            OnPlayerScored(1, SingletonBase<GameManager>.Instance.footballScore1, end);
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool end = false;
            if (SingletonBase<GameManager>.Instance.footballScore2 >= MatchLength)
            {
                end = true;
                EndGame();
            }
            OnPlayerScored(2, SingletonBase<GameManager>.Instance.footballScore2, end);
            _p2Goal = false;
        }
    }

    private IEnumerator TryToSpawn(Transform car)
    {
        // The Football layer is included, so a respawn also waits until the ball has left the
        // spawn area.
        int checkLayer = 1 << LayerMask.NameToLayer("Cars") | 1 << LayerMask.NameToLayer("Helmets") | 1 << LayerMask.NameToLayer("FloatingVehicle") | 1 << LayerMask.NameToLayer("Football");
        var car1 = _gman.matchSettings.p1Car;
        var car2 = _gman.matchSettings.p2Car;

        var helmet1 = _gman.matchSettings.p1Helmet;
        var helmet2 = _gman.matchSettings.p2Helmet;

        var player = car.GetComponent<CarBehavior>().GetPlayer();
        Vector3 spawnPoint = player == 1 ? mapScript.SpawnPositionP1 : mapScript.SpawnPositionP2;

        while (true)
        {
            // The spawn point is tested for a clear radius of 30 every 0.3 unscaled seconds until
            // a car can be placed, so slowed game time does not slow the retries.
            if (Physics2D.OverlapCircleAll(spawnPoint, 30, checkLayer).Length == 0)
            {
                CarBehavior newCar;
                if (player == 1)
                {                   
                    newCar = initializeCar(car1, helmet1, 1, spawnPoint);                    
                }
                else
                {
                    newCar = initializeCar(car2, helmet2, 2, spawnPoint);
                }

                NetworkServer.Spawn(newCar.gameObject);
                yield break;
            }
            else
            {
                yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
            }
        }
    }



    protected override ArenaBackground LoadLevelBackground(Arena arena)
    {
        var bg = base.LoadLevelBackground(arena);

        if (!NetworkServer.active)
        {
            // The background is flipped on clients to match the mirrored sprites.
            bg = bg.FlipBackground();
        }
        return bg;
    }

    public override void GoalScored(int player)
    {
        
        // A pure client only updates its local score, flags, counter and effects. The server or
        // host instead sends the goal by RPC through its player and runs the base scoring.
        if (!NetworkServer.active && NetworkClient.active)
        {
            //Do effects for clients
            if (player == 1)
            {
                SingletonBase<GameManager>.Instance.footballScore1++;
            }
            else if (player == 2)
            {
                SingletonBase<GameManager>.Instance.footballScore2++;
            }
            if (player == 1)
            {
                _p1Goal = true;
            }
            else if (player == 2)
            {
                _p2Goal = true;

            }
            _scoreCounter.ScoreForPlayer(player);
            _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));
            PlayGoalSoundEffects();
        }
        else
        {
            SingletonBase<GameManager>.Instance.multiplayerSettings.player.CallRpcFootballGoalScored(player);
            base.GoalScored(player);
        }
    }

    protected override void ShowInterstitial()
    {
        SSHelper.ShowInterstitial("wifi soccer");
    }
}
