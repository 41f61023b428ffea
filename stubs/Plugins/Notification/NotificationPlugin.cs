// Stand-in for the native local-notification plug-in: there is no device to notify; it keeps what was scheduled and cancelled
using System;
using System.Collections.Generic;

public class NotificationPlugin
{
    /// <summary>A local notification as the code handed it over.</summary>
    public class Local
    {
        public bool Sound;
        public string Title, Message;
        public DateTime Time;
    }

    public static readonly NotificationPlugin Instance = new NotificationPlugin();

    /// <summary>The pending notifications by id: a new one replaces the one of the same id, as on the device.</summary>
    public static readonly Dictionary<int, Local> Scheduled = new Dictionary<int, Local>();

    /// <summary>The ids cancelled, in order.</summary>
    public static readonly List<int> Cancelled = new List<int>();

    public static void PushLocalNotification(bool sound, int id, string title, string message, DateTime time)
    {
        Scheduled[id] = new Local { Sound = sound, Title = title, Message = message, Time = time };
    }

    public static void CancelLocalNotification(bool sound, int id, string title, string message)
    {
        Scheduled.Remove(id);
        Cancelled.Add(id);
    }

    public void ReceiveRegisterId(string registerId) { }
}
