// Stand-in for the Facebook SDK: app events, which send nothing
using System.Collections.Generic;

public static class FB
{
    public static class AppEvents
    {
        public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }
    }
}
