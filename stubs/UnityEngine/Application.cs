// Stand-in for Unity's Application, RuntimePlatform, NetworkReachability and SystemInfo (UnityEngine): an Android player on a local network; persistentDataPath is a setting (UNITY_PERSISTENT_DATA_PATH).
using System;
using System.IO;
using UnityHost;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static string dataPath;
		static int frameRate = -1;

		// UNITY_PERSISTENT_DATA_PATH, or `run-data` under the current directory; created when missing.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string setting = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(setting))
					{
						setting = Path.Combine(Directory.GetCurrentDirectory(), "run-data");
					}
					dataPath = Path.GetFullPath(setting);
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isEditor { get { return false; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static int targetFrameRate
		{
			get { return frameRate; }
			set { frameRate = value; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		// Ends the run the way the `quit` command does.
		public static void Quit()
		{
			Player.RequestQuit();
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
			{
				handler(condition, stackTrace, type);
			}
		}

		internal static void Reset()
		{
			dataPath = null;
			frameRate = -1;
			logMessageReceived = null;
		}
	}

	public static class SystemInfo
	{
		// One fixed device, so runs repeat themselves.
		public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
	}
}
