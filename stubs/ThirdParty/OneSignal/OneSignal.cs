// Stand-in for the OneSignal push SDK (class OneSignal). Written from src/PluginWrapper.cs.
// StartInit(...).HandleNotificationOpened(...).EndInit() keeps the handler; the stand-in device
// receives no push notifications, so the handler is never called.
public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    private static NotificationOpened notificationOpened;

    public class UnityBuilder
    {
        private NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            notificationOpened = opened;
        }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder();
    }
}

/// <summary>What a tapped notification carries; never produced by the stand-in.</summary>
public class OSNotificationOpenedResult
{
}
