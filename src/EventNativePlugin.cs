using UnityEngine;

/// <summary>
/// Local notifications through the device's native plugin (Android): schedule one, cancel all.
/// </summary>
public class EventNativePlugin
{
	private const string pluginClassName = "com.calvinor.eventnativeplugin.NativeNotification";

	/// <summary>
	/// Schedules a notification delay seconds from now. id tells notifications apart; sound,
	/// vibrate and repeat (daily) are the notification's options.
	/// </summary>
	public static void AddNoticfication(string title, string content, int delay, int id, bool sound, bool vibrate, bool repeat)
	{
		AndroidJavaClass plugin = new AndroidJavaClass(pluginClassName);
		plugin.CallStatic("addNotification", title, content, delay, id, sound, vibrate, repeat);
	}

	public static void CancelAllNoticefication()
	{
		AndroidJavaClass plugin = new AndroidJavaClass(pluginClassName);
		plugin.CallStatic("cancelAllNotifications");
	}
}
