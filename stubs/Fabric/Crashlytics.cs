// Stand-in for Fabric's Crashlytics crash reporting kit (Fabric.Crashlytics): a reporting service
// that is not there. Log lines that would go with a crash report are sent nowhere.

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void Log(string message) { }
    }
}
