// Stand-in for the OneSignal push SDK: init takes the opened-notification handler; no notification ever comes.
public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { return this; }
        public void EndInit() { }
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber) { return new UnityBuilder(); }
}

public class OSNotificationOpenedResult { }
