// Stand-in for the device side of the game's local notifications (the native plugin's Java class
// com.calvinor.eventnativeplugin.NativeNotification, reached through EventNativePlugin): the
// notifications scheduled are kept in a list, not shown by the system.
using System.Collections.Generic;
using UnityEngine;

public class NativeNotification
{
    public const string JavaClassName = "com.calvinor.eventnativeplugin.NativeNotification";

    public class Scheduled
    {
        public string Title;
        public string Content;
        public int Delay;
        public int Id;
    }

    /// <summary>The notifications scheduled and not cancelled.</summary>
    public static readonly List<Scheduled> Notifications = new List<Scheduled>();

    public static void Install()
    {
        AndroidDevice.Register(JavaClassName, new NativeNotification());
    }

    public void addNotification(string title, string content, int delay, int id, bool sound, bool vibrate, bool repeat)
    {
        Scheduled notification = new Scheduled();
        notification.Title = title;
        notification.Content = content;
        notification.Delay = delay;
        notification.Id = id;
        Notifications.Add(notification);
        Debug.Log("[Notification stand-in] scheduled \"" + title + "\": " + content + " in " + delay + " s");
    }

    public void cancelAllNotifications()
    {
        Debug.Log("[Notification stand-in] cancelled " + Notifications.Count + " notification(s)");
        Notifications.Clear();
    }
}
