// Stand-in for UNet's NetworkManager and NetworkManagerHUD (UnityEngine.Networking): one host and its players in one process. StartHost makes the server and the host's client active and adds the host's player (playerPrefab; a NetworkLobbyManager adds its lobby player instead); the typed command `join` connects one more device and adds its player, and `joined press|release forward|backward` are that device's drive buttons; ServerChangeScene loads a scene for every device; StopHost ends the session and destroys the players. Nothing goes over a network; the HUD draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityHost;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;

		public GameObject playerPrefab;

		// One connected device: 0 is the host's own client, the devices that `join` get 1, 2, ...
		internal class Connection
		{
			public int id;
			public GameObject player;
			public GameObject lobbyPlayer;
			// The device's drive buttons held down (`joined`).
			public bool forward;
			public bool backward;
		}

		[NonSerialized] internal readonly List<Connection> connections = new List<Connection>();
		// The scene of the last ServerChangeScene, and the one still loading.
		[NonSerialized] internal string networkScene;
		[NonSerialized] string loadingScene;
		[NonSerialized] int nextConnectionId;

		static NetworkManager()
		{
			Player.AddCommand("join", Join);
			Player.AddCommand("joined", Joined);
			Player.ResetHooks += delegate { singleton = null; };
		}

		public int numPlayers
		{
			get
			{
				int count = 0;
				foreach (Connection c in connections)
				{
					if (c.player != null)
					{
						count++;
					}
				}
				return count;
			}
		}

		void Awake()
		{
			if (singleton != null && singleton != this)
			{
				// A scene loaded again brings its own manager; the first one, kept across loads, stays.
				Destroy(gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnLevelWasLoaded(int level)
		{
			if (loadingScene == null || !NetworkServer.active)
			{
				return;
			}
			string sceneName = loadingScene;
			loadingScene = null;
			ServerSceneLoaded(sceneName);
		}

		// The host's own client, or null when the host could not start.
		public NetworkClient StartHost()
		{
			if (NetworkServer.active)
			{
				Debug.LogError("StartHost: a host is already running.");
				return null;
			}
			NetworkServer.active = true;
			NetworkClient.active = true;
			connections.Clear();
			networkScene = null;
			loadingScene = null;
			nextConnectionId = 0;
			OnStartHost();
			AddConnection();
			return new NetworkClient();
		}

		public void StopHost()
		{
			if (!NetworkServer.active)
			{
				return;
			}
			OnStopHost();
			foreach (Connection c in connections)
			{
				if (c.player != null)
				{
					Destroy(c.player);
				}
				if (c.lobbyPlayer != null)
				{
					Destroy(c.lobbyPlayer);
				}
			}
			connections.Clear();
			networkScene = null;
			loadingScene = null;
			NetworkServer.spawned.Clear();
			NetworkServer.active = false;
			NetworkClient.active = false;
		}

		public virtual void ServerChangeScene(string newSceneName)
		{
			if (string.IsNullOrEmpty(newSceneName))
			{
				Debug.LogError("ServerChangeScene empty scene name");
				return;
			}
			networkScene = newSceneName;
			loadingScene = newSceneName;
			SceneManager.LoadScene(newSceneName);
		}

		public virtual void OnStartHost()
		{
		}

		public virtual void OnStopHost()
		{
		}

		// A device connects: the host's own client at StartHost, another one by `join`.
		internal Connection AddConnection()
		{
			Connection connection = new Connection();
			connection.id = nextConnectionId++;
			connections.Add(connection);
			ServerAddPlayer(connection);
			return connection;
		}

		// Why a device cannot join now, or null.
		internal virtual string RefuseConnection()
		{
			return null;
		}

		internal virtual void ServerAddPlayer(Connection connection)
		{
			if (playerPrefab == null)
			{
				Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
				return;
			}
			connection.player = CreatePlayer(playerPrefab, connection);
		}

		// After ServerChangeScene: a player lost with the old scene is added again, as its client asks once it is ready in the new one.
		internal virtual void ServerSceneLoaded(string sceneName)
		{
			foreach (Connection c in connections.ToArray())
			{
				if (c.player == null)
				{
					ServerAddPlayer(c);
				}
			}
		}

		// A player object for a connection: isLocalPlayer for the host's own client.
		internal static GameObject CreatePlayer(GameObject prefab, Connection connection)
		{
			if (prefab.GetComponent<NetworkIdentity>() == null)
			{
				Debug.LogError("The player prefab '" + prefab.name + "' does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
				return null;
			}
			GameObject player = (GameObject)Instantiate((Object)prefab);
			NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
			identity.connectionId = connection.id;
			identity.localPlayer = connection.id == 0;
			NetworkServer.AddSpawned(identity);
			return player;
		}

		// The typed command `join`: one more device connects to the running host.
		static void Join(string[] args)
		{
			NetworkManager manager = singleton;
			if (manager == null || !NetworkServer.active)
			{
				Console.WriteLine("join: no host is running");
				return;
			}
			string refusal = manager.RefuseConnection();
			if (refusal != null)
			{
				Console.WriteLine("join: " + refusal);
				return;
			}
			Connection connection = manager.AddConnection();
			Console.WriteLine("join: a device joined the host as connection " + connection.id);
		}

		// The typed command `joined press|release forward|backward`: the joined device's button held
		// down or let go. That device drives its own player with a local player 1's controls (forward
		// -1, backward 1, both 0), and its player's command CmdSetInput brings each change to the host.
		static void Joined(string[] args)
		{
			if (args.Length != 2 || args[0] != "press" && args[0] != "release" || args[1] != "forward" && args[1] != "backward")
			{
				Console.WriteLine("Usage: joined press|release forward|backward");
				return;
			}
			Connection device = singleton != null && NetworkServer.active ? singleton.connections.Find(c => c.id != 0) : null;
			if (device == null || device.player == null)
			{
				Console.WriteLine("joined: no device has joined the host");
				return;
			}
			if (args[1] == "forward")
			{
				device.forward = args[0] == "press";
			}
			else
			{
				device.backward = args[0] == "press";
			}
			float control = (device.backward ? 1f : 0f) - (device.forward ? 1f : 0f);
			Player.SendMessage(device.player, "CmdSetInput", control);
		}
	}

	public class NetworkManagerHUD : MonoBehaviour
	{
		public bool showGUI = true;
	}
}
