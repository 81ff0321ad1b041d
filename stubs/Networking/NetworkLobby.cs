// Stand-in for UNet's NetworkLobbyManager and NetworkLobbyPlayer (UnityEngine.Networking): each connection gets a lobby player (lobbyPlayerPrefab, its slot in join order); once at least minPlayers are in and every one has sent SendReadyToBeginMessage, OnLobbyServerPlayersReady changes to playScene, where each connection gets a game player (gamePlayerPrefab) that OnLobbyServerSceneLoadedForPlayer receives with its lobby player. A device that joins by `join` reports ready a frame later, as its own LobbyPlayer does on its side. No joining once the match has started, nor past maxPlayers; showLobbyGUI draws nothing.
using System;
using System.Collections.Generic;
using UnityHost;

namespace UnityEngine.Networking
{
	public class NetworkLobbyManager : NetworkManager
	{
		public bool showLobbyGUI = true;
		public int minPlayers = 1;
		public int maxPlayers = 4;
		public NetworkLobbyPlayer lobbyPlayerPrefab;
		public GameObject gamePlayerPrefab;
		public string playScene = "";

		public virtual void OnLobbyServerPlayersReady()
		{
			ServerChangeScene(playScene);
		}

		public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
		{
			return true;
		}

		internal override string RefuseConnection()
		{
			if (networkScene != null && networkScene == playScene)
			{
				return "the match has started";
			}
			if (connections.Count >= maxPlayers)
			{
				return "the lobby is full";
			}
			return null;
		}

		internal override void ServerAddPlayer(Connection connection)
		{
			if (lobbyPlayerPrefab == null)
			{
				Debug.LogError("NetworkLobbyManager no LobbyPlayer prefab is registered. Please add a LobbyPlayer prefab.");
				return;
			}
			GameObject obj = CreatePlayer(lobbyPlayerPrefab.gameObject, connection);
			if (obj == null)
			{
				return;
			}
			NetworkLobbyPlayer lobbyPlayer = obj.GetComponent<NetworkLobbyPlayer>();
			lobbyPlayer.slotValue = FreeSlot();
			connection.lobbyPlayer = obj;
			connection.player = obj;
			if (connection.id != 0)
			{
				// The joining device's own LobbyPlayer starts on its side and reports ready; the message arrives a frame later.
				Player.AfterFrames(1, delegate
				{
					if (lobbyPlayer != null && NetworkServer.active)
					{
						lobbyPlayer.SendReadyToBeginMessage();
					}
				});
			}
		}

		byte FreeSlot()
		{
			for (int slot = 0; ; slot++)
			{
				bool taken = false;
				foreach (Connection c in connections)
				{
					if (c.lobbyPlayer != null && c.lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slotValue == slot)
					{
						taken = true;
					}
				}
				if (!taken)
				{
					return (byte)slot;
				}
			}
		}

		internal void ReadyToBegin(NetworkLobbyPlayer player)
		{
			player.ready = true;
			if (networkScene != null && networkScene == playScene)
			{
				return;
			}
			int count = 0;
			foreach (Connection c in connections)
			{
				if (c.lobbyPlayer == null)
				{
					continue;
				}
				count++;
				if (!c.lobbyPlayer.GetComponent<NetworkLobbyPlayer>().ready)
				{
					return;
				}
			}
			if (count > 0 && count >= minPlayers)
			{
				OnLobbyServerPlayersReady();
			}
		}

		// In playScene every lobby player gets its game player, in slot order.
		internal override void ServerSceneLoaded(string sceneName)
		{
			if (sceneName != playScene)
			{
				return;
			}
			List<Connection> bySlot = new List<Connection>();
			foreach (Connection c in connections)
			{
				if (c.lobbyPlayer != null)
				{
					bySlot.Add(c);
				}
			}
			bySlot.Sort((a, b) => a.lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slotValue.CompareTo(b.lobbyPlayer.GetComponent<NetworkLobbyPlayer>().slotValue));
			foreach (Connection c in bySlot)
			{
				if (gamePlayerPrefab == null)
				{
					Debug.LogError("NetworkLobbyManager: the GamePlayerPrefab is empty. Please set a game player prefab.");
					return;
				}
				GameObject gamePlayer = CreatePlayer(gamePlayerPrefab, c);
				if (gamePlayer == null)
				{
					continue;
				}
				if (!OnLobbyServerSceneLoadedForPlayer(c.lobbyPlayer, gamePlayer))
				{
					Destroy(gamePlayer);
					continue;
				}
				c.player = gamePlayer;
			}
		}
	}

	public class NetworkLobbyPlayer : NetworkBehaviour
	{
		[NonSerialized] internal byte slotValue;
		[NonSerialized] internal bool ready;

		public byte slot
		{
			get { return slotValue; }
		}

		public void SendReadyToBeginMessage()
		{
			NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
			if (!NetworkClient.active || lobby == null)
			{
				Debug.LogError("SendReadyToBeginMessage: no lobby is running.");
				return;
			}
			lobby.ReadyToBegin(this);
		}
	}
}
