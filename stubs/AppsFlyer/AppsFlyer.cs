// Stand-in for the AppsFlyer attribution and analytics SDK for Unity: an analytics service that is
// not there. The customer ID it is given is kept; events are sent nowhere.
using System.Collections.Generic;

public class AppsFlyer
{
    static string s_customerUserID;

    public static void setCustomerUserID(string id) { s_customerUserID = id; }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
