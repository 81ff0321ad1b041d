// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): the settings' build list, and every event logged with its arguments.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity
	{
		Error
	}

	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public class Settings
	{
		// One build entry per configured platform (Android only here).
		public List<string> Build = new List<string> { "1.0" };
	}

	public class GameAnalytics : MonoBehaviour
	{
		/// <summary>
		/// Always starts with the single build "1.0" and is swapped for a fresh one on each player
		/// reset, whereas the SDK loads these settings from the asset set up in the editor.
		/// </summary>
		public static Settings SettingsGA = new Settings();

		static GameAnalytics()
		{
			UnityHost.Player.ResetHooks += () => SettingsGA = new Settings();
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			EventLog.Write("GameAnalytics", "NewDesignEvent", eventName, eventValue);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			EventLog.Write("GameAnalytics", "NewErrorEvent", severity, message);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			EventLog.Write("GameAnalytics", "NewResourceEvent", flowType, currency, amount, itemType, itemId);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			EventLog.Write("GameAnalytics", "NewBusinessEvent", currency, amount, itemType, itemId, cartType);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			EventLog.Write("GameAnalytics", "NewBusinessEventGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature);
		}
	}
}
