/*
 * Schedules and cancels a batch of four local Android notifications, numbering them from a counter
 * kept in PlayerPrefs. SetNotifications continues the numbering and saves the last id used, and
 * ClearNotifications cancels the four ids ending at that saved value, so it only reaches the most
 * recent batch.
 */
using UnityEngine;


public static class NotificationHandler  {
    private const string prefskey_notification_count = "notificationcount";
	
    public static void ClearNotifications()
    {

        // GetInt returns 0 when the key is unset; any count of 3 or less returns early, and a
        // count of 8 cancels ids 5 through 8.
        int badge_count = PlayerPrefs.GetInt(prefskey_notification_count);
        if (badge_count <= 3)
        {
            return;
        }

        LocalNotificationAndroid.CancelNotification(badge_count - 3);
        LocalNotificationAndroid.CancelNotification(badge_count - 2);
        LocalNotificationAndroid.CancelNotification(badge_count - 1);
        LocalNotificationAndroid.CancelNotification(badge_count);
    }

    public static void RegisterForNotifications()
    {
    }

    public static void SetNotifications()
    {
        // Pre-increment numbers the batch from the saved count plus one: a saved 4 gives ids 5 to
        // 8, and 8 is saved afterwards.
        int notificationID = PlayerPrefs.GetInt(prefskey_notification_count);

        LocalNotificationAndroid.SendNotification(++notificationID, 86400, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("new_daily_mission_available"), new Color32(14, 90, 196, 0xff), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
        LocalNotificationAndroid.SendNotification(++notificationID, 259200, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("claim_daily_prize"), new Color32(14, 90, 196, 0xff), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
        LocalNotificationAndroid.SendNotification(++notificationID, 604800, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("take_a_ride"), new Color32(14, 90, 196, 0xff), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);
        LocalNotificationAndroid.SendNotification(++notificationID, 1209600, "DriveAhead", SingletonBase<LocalizationManager>.Instance.GetString("we_miss_you"), new Color32(14, 90, 196, 0xff), true, true, true, string.Empty, LocalNotificationAndroid.NotificationExecuteMode.Inexact);

        PlayerPrefs.SetInt(prefskey_notification_count, notificationID);
    }
}
