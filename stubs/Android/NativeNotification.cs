// Stand-in for the device side of EventNativePlugin (Java class com.calvinor.eventnativeplugin.NativeNotification): keeps the scheduled notifications.
using System.Collections.Generic;
using UnityEngine;

public class NativeNotification
{
    static readonly List<string> scheduled = new List<string>();

    public static void Install()
    {
        AndroidDevice.Register("com.calvinor.eventnativeplugin.NativeNotification", new NativeNotification());
    }

    public void addNotification(string title, string content, int delay, int id, bool sound, bool vibrate, bool repeat)
    {
        scheduled.Add(title + ": " + content);
        Debug.Log("[Notification stand-in] scheduled \"" + title + "\": " + content + " in " + delay + " s");
    }

    public void cancelAllNotifications()
    {
        Debug.Log("[Notification stand-in] cancelled " + scheduled.Count + " notification(s)");
        scheduled.Clear();
    }
}
