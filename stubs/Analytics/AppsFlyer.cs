// Stand-in for the AppsFlyer plug-in (AppsFlyer, namespace AppsFlyerUtils): the settings are kept and every call is logged with its arguments.
using System.Collections.Generic;
using UnityEngine;

namespace AppsFlyerUtils
{
	// What the game has told AppsFlyer about itself.
	internal static class AppsFlyerSettings
	{
		internal static string devKey;
		internal static string appId;
		internal static bool debug;
	}
}

public class AppsFlyer : MonoBehaviour
{
	public static void setAppsFlyerKey(string key)
	{
		AppsFlyerUtils.AppsFlyerSettings.devKey = key;
		EventLog.Write("AppsFlyer", "setAppsFlyerKey", key);
	}

	public static void setAppID(string appId)
	{
		AppsFlyerUtils.AppsFlyerSettings.appId = appId;
		EventLog.Write("AppsFlyer", "setAppID", appId);
	}

	public static void setIsDebug(bool debug)
	{
		AppsFlyerUtils.AppsFlyerSettings.debug = debug;
		EventLog.Write("AppsFlyer", "setIsDebug", debug);
	}

	/// <summary>
	/// Neither this nor loadConversionData ever calls the named object's methods back, unlike the
	/// AppsFlyer plug-in, which reports its result to them.
	/// </summary>
	public static void createValidateInAppListener(string objectName, string successMethod, string failureMethod)
	{
		EventLog.Write("AppsFlyer", "createValidateInAppListener", objectName, successMethod, failureMethod);
	}

	public static void loadConversionData(string objectName, string successMethod, string failureMethod)
	{
		EventLog.Write("AppsFlyer", "loadConversionData", objectName, successMethod, failureMethod);
	}

	public static void trackAppLaunch()
	{
		EventLog.Write("AppsFlyer", "trackAppLaunch");
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		EventLog.Write("AppsFlyer", "trackRichEvent", eventName, eventValues);
	}
}
