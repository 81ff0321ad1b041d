using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The normal Wi-Fi match: classic rounds between the host's player and the joined player. The host
/// runs the rounds, spawns the cars once every device has prepared the round, and sends the
/// decided rounds; a client builds each round from the host's RPCs.
/// </summary>
public class MultiplayerScene : ClassicScene
{
    protected override void OnEnable()
    {
        base.OnEnable();
        PlayerScored += SendRoundToClients;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PlayerScored -= SendRoundToClients;
    }

    protected override void Start()
    {
        Initialize();

        // Only the host drives the rounds; clients wait for their RPCs.
        if (NetworkServer.active)
        {
            StartCoroutine(WaitForClientsAndRestartRound());
        }
    }

    private IEnumerator WaitForClientsAndRestartRound()
    {
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        RestartRound();

        // The round starts paused; SpawnCars unpauses once every client is ready for the cars.
        Pause();
    }

    public override void Retry()
    {
        StartCoroutine(WaitForPlayersAndRetry());
    }

    private IEnumerator WaitForPlayersAndRetry()
    {
        // Only the host restarts the match; a client gets the new round from the host's RPCs.
        if (!NetworkServer.active)
        {
            yield break;
        }
        yield return MyNetworkManager.WaitForPlayersToInitialize();
        base.Retry();
    }

    public override void Back()
    {
        // Leaving the match ends the Wi-Fi session.
        if (NetworkServer.active)
        {
            NetworkManager.singleton.StopHost();
        }
        base.Back();
    }

    /// <summary>
    /// A client builds the round the host has sent.
    /// </summary>
    public void ClientLoadNewLevel()
    {
        RestartRound();
    }

    /// <summary>
    /// A client learns a round the host has decided.
    /// </summary>
    public void ClientPlayerScored(int player, int score, bool playerWon)
    {
        OnPlayerScored(player, score, playerWon);
    }

    protected override void RestartRound()
    {
        RestartRoundWithoutSpawning();

        if (NetworkServer.active)
        {
            StartCoroutine(SpawnCars());
        }
    }

    protected override void HandleHits()
    {
        // The host decides the hits; a client learns them from the host.
        if (MultiplayerUtilities.IsClientOnly())
        {
            return;
        }
        base.HandleHits();
    }

    private IEnumerator SpawnCars()
    {
        GameManager.MatchSettings matchSettings = _gman.matchSettings;
        CarBehavior car1 = InitializeCar(matchSettings.p1Car, matchSettings.p1Helmet, 1, mapScript.SpawnPositionP1);
        CarBehavior car2 = InitializeCar(matchSettings.p2Car, matchSettings.p2Helmet, 2, mapScript.SpawnPositionP2);

        // The cars and helmets are sent as loaded, so a random pick is the same on every device.
        MyNetworkManager.ClientPlayers.ForEach(x => x.CallRpcPrepareClientForRound(mapScript.id, matchSettings.demoMode, car1.id, car2.id, car1.GetHelmetId(), car2.GetHelmetId(), false));

        do
        {
            yield return null;
        }
        while (MyNetworkManager.ClientPlayers.Exists(x => !x.readyForCars));
        // The ready flags are cleared so the next round waits for a fresh handshake.
        MyNetworkManager.Players.ForEach(x => x.readyForCars = false);
        NetworkServer.Spawn(car1.gameObject);
        NetworkServer.Spawn(car2.gameObject);
        Unpause();
    }

    private CarBehavior InitializeCar(int carID, int helmetID, int playerNumber, Vector3 spawnPosition)
    {
        CarBehavior car = LoadCar(carID, helmetID, playerNumber, false, spawnPosition, MyNetworkManager.Players[playerNumber - 1]);

        GameObject carObject = car.gameObject;
        NetworkIdentity networkIdentity = carObject.AddComponent<NetworkIdentity>();
        networkIdentity.localPlayerAuthority = true;
        AdvancedSyncTransform syncTransform = carObject.AddComponent<AdvancedSyncTransform>();

        // Each player's car is registered by player number, so clients match it to their prefab.
        ClientScene.RegisterPrefab(carObject, NetworkHash128.Parse("Car" + playerNumber));
        syncTransform.playerNumber = playerNumber;
        return car;
    }

    private void SendRoundToClients(int player, int score, bool playerWon)
    {
        if (NetworkServer.active && MyNetworkManager.HostPlayer != null)
        {
            MyNetworkManager.HostPlayer.CallRpcPlayerScored(player, score, playerWon);
        }
    }
}
