using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The Wi-Fi lobby, on the GameManager object of the menu. The host and the devices that join wait
/// in the lobby until every one is ready; then the match scene loads and each of them gets a network
/// player (Multiplayer). The static lists hold the players of the match, on the host and on the
/// clients alike.
/// </summary>
public class MyNetworkManager : NetworkLobbyManager
{
    /// <summary>
    /// The players of the match by player number, the host's first.
    /// </summary>
    public static List<Multiplayer> Players = new List<Multiplayer>();

    /// <summary>
    /// The players of the devices that joined the host.
    /// </summary>
    public static List<Multiplayer> ClientPlayers = new List<Multiplayer>();

    /// <summary>
    /// The host's player.
    /// </summary>
    public static Multiplayer HostPlayer;

    // A football match is played in one of the football arenas, as a football retry picks them.
    private static readonly int[] FootballLevels = { 86, 87, 88, 89, 90 };

    /// <summary>
    /// Hosts a Wi-Fi match of the given mode: the lobby's host buttons.
    /// </summary>
    public void HostMatch(GameManager.MultiplayerMode mode)
    {
        // A refused host (one is running already) keeps the mode of the running match.
        if (StartHost() != null)
        {
            SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode = mode;
        }
    }

    /// <summary>
    /// Waits until every player of the lobby has its network player started in the match.
    /// </summary>
    public static IEnumerator WaitForPlayersToInitialize()
    {
        while (singleton != null && Players.Count < singleton.numPlayers)
        {
            yield return null;
        }
    }

    public override void OnStartHost()
    {
        Players.Clear();
        ClientPlayers.Clear();
        HostPlayer = null;
        SingletonBase<GameManager>.Instance.multiplayerSettings.isHost = true;
    }

    public override void OnStopHost()
    {
        GameManager.MultiplayerSettings settings = SingletonBase<GameManager>.Instance.multiplayerSettings;
        settings.isHost = false;
        settings.player = null;
    }

    public override void OnLobbyServerPlayersReady()
    {
        GameManager gman = SingletonBase<GameManager>.Instance;
        GameManager.MatchSettings matchSettings = gman.matchSettings;

        // A Wi-Fi match is a free match between people, never a mission.
        gman.currentMission = null;
        matchSettings.gameMode = Utils.GameMode.Multiplayer;
        matchSettings.demoMode = false;
        matchSettings.p1AIOn = false;
        matchSettings.p2AIOn = false;
        if (gman.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
        {
            matchSettings.level = FootballLevels[Random.Range(0, FootballLevels.Length)];
        }
        gman.footballScore1 = 0;
        gman.footballScore2 = 0;

        base.OnLobbyServerPlayersReady();
        gman.activeScene = Utils.Scenes.Main;
    }

    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
    {
        // The lobby slot gives the player number, so the host is player 1.
        Multiplayer player = gamePlayer.GetComponent<Multiplayer>();
        player.NetworkplayerNumber = lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slot + 1;
        gamePlayer.name = "NetworkPlayer" + player.playerNumber;
        return true;
    }

    /// <summary>
    /// A network player has started on this device.
    /// </summary>
    internal static void AddPlayer(Multiplayer player)
    {
        if (!Players.Contains(player))
        {
            Players.Add(player);
            Players.Sort((a, b) => a.playerNumber.CompareTo(b.playerNumber));
        }

        if (player.playerNumber == 1)
        {
            HostPlayer = player;
        }
        else if (!ClientPlayers.Contains(player))
        {
            ClientPlayers.Add(player);
            ClientPlayers.Sort((a, b) => a.playerNumber.CompareTo(b.playerNumber));
        }
    }

    /// <summary>
    /// A network player is gone.
    /// </summary>
    internal static void RemovePlayer(Multiplayer player)
    {
        Players.Remove(player);
        ClientPlayers.Remove(player);
        if (HostPlayer == player)
        {
            HostPlayer = null;
        }
    }
}
