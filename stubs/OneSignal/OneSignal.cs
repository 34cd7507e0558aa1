// Stand-in for the OneSignal push-notification plug-in: keeps what Init is given; receives no notifications.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additional_data, bool is_active);

    // What Init was given, readable by a test.
    public static string app_id;
    public static string google_project_number;
    public static NotificationReceived notification_handler;

    public static void Init(string app_id, string google_project_number, NotificationReceived notification_handler)
    {
        OneSignal.app_id = app_id;
        OneSignal.google_project_number = google_project_number;
        OneSignal.notification_handler = notification_handler;
    }
}
