// Stand-in for the native local-notification plug-in: there is no device to notify
using System;

public class NotificationPlugin
{
    public static readonly NotificationPlugin Instance = new NotificationPlugin();

    public static void PushLocalNotification(bool sound, int id, string title, string message, DateTime time) { }

    public static void CancelLocalNotification(bool sound, int id, string title, string message) { }

    public void ReceiveRegisterId(string registerId) { }
}
