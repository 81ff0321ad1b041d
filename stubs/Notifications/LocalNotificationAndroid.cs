// Stand-in for the Android local-notification plug-in (LocalNotificationAndroid): each call is logged with its arguments; nothing is shown.
using UnityEngine;

public class LocalNotificationAndroid
{
	public enum NotificationExecuteMode
	{
		Inexact
	}

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
	{
		EventLog.Write("LocalNotificationAndroid", "SendNotification", id, delay, title, message, bgColor, sound, vibrate, lights, bigIcon, executeMode);
	}

	public static void CancelNotification(int id)
	{
		EventLog.Write("LocalNotificationAndroid", "CancelNotification", id);
	}
}
