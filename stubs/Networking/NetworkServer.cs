// Stand-in for UNet's NetworkServer, NetworkClient, ClientScene and NetworkHash128 (UnityEngine.Networking): the host and its players are in this process, so Spawn and Destroy act at once on the objects here (Destroy as Object.Destroy, at the end of the frame); `active` says whether a server or a client is running.
using System.Collections.Generic;
using UnityHost;

namespace UnityEngine.Networking
{
	public static class NetworkServer
	{
		// The objects the server has spawned or added for a player, in spawn order.
		internal static readonly List<NetworkIdentity> spawned = new List<NetworkIdentity>();
		static uint nextNetId = 1;

		public static bool active { get; internal set; }

		static NetworkServer()
		{
			Player.ResetHooks += delegate
			{
				active = false;
				spawned.Clear();
				nextNetId = 1;
			};
		}

		public static void Spawn(GameObject obj)
		{
			if (!active)
			{
				Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
				return;
			}
			NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
			if (identity == null)
			{
				Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
				return;
			}
			AddSpawned(identity);
		}

		public static void Destroy(GameObject obj)
		{
			if (obj == null)
			{
				Debug.Log("NetworkServer DestroyObject is null");
				return;
			}
			NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
			if (identity != null)
			{
				spawned.Remove(identity);
			}
			Object.Destroy(obj);
		}

		internal static void AddSpawned(NetworkIdentity identity)
		{
			spawned.RemoveAll(i => i == null);
			if (spawned.Contains(identity))
			{
				return;
			}
			identity.netId = nextNetId++;
			spawned.Add(identity);
		}
	}

	public class NetworkClient
	{
		public static bool active { get; internal set; }

		static NetworkClient()
		{
			Player.ResetHooks += delegate { active = false; };
		}
	}

	public static class ClientScene
	{
		// Asset id -> the object a client would spawn for it.
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		static ClientScene()
		{
			Player.ResetHooks += delegate { prefabs.Clear(); };
		}

		public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId)
		{
			if (prefab == null || prefab.GetComponent<NetworkIdentity>() == null)
			{
				Debug.LogError("Could not register '" + (prefab == null ? "null" : prefab.name) + "' since it contains no NetworkIdentity component");
				return;
			}
			prefabs[newAssetId.text ?? ""] = prefab;
		}
	}

	public struct NetworkHash128
	{
		internal string text;

		public static NetworkHash128 Parse(string text)
		{
			NetworkHash128 hash = new NetworkHash128();
			hash.text = text;
			return hash;
		}
	}
}
