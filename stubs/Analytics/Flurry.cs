// Stand-in for the Flurry analytics plug-in (namespace Analytics): the session start and every event logged with its parameters.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
	public enum EventRecordStatus
	{
		FlurryEventRecorded
	}

	// The plug-in's singleton component, made on first use on its own object that scene loads keep.
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject holder = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(holder);
					instance = holder.AddComponent<T>();
				}
				return instance;
			}
		}
	}

	public class Flurry : MonoSingleton<Flurry>
	{
		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			EventLog.Write("Flurry", "StartSession", apiKeyIOS, apiKeyAndroid);
		}

		public EventRecordStatus LogEvent(string eventName)
		{
			EventLog.Write("Flurry", "LogEvent", eventName);
			return EventRecordStatus.FlurryEventRecorded;
		}

		public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			EventLog.Write("Flurry", "LogEvent", eventName, parameters);
			return EventRecordStatus.FlurryEventRecorded;
		}
	}

	public static class FlurryAndroid
	{
		public static void SetLogEnabled(bool enabled)
		{
			EventLog.Write("FlurryAndroid", "SetLogEnabled", enabled);
		}
	}
}
