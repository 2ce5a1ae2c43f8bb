// Stand-in for the OneSignal push notification SDK for Unity: a push service that is not there.
// It keeps the settings it is given and does nothing else: no notification ever arrives, so the
// opened-notification handler is never called.

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }

    /// <summary>The settings of StartInit(...)...EndInit(); nothing is registered anywhere.</summary>
    public class UnityBuilder
    {
        internal string appID;
        internal NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit() { }
    }
}
