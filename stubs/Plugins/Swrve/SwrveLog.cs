// Stand-in for the Swrve analytics SDK: its log level
public static class SwrveLog
{
    public enum LogLevel
    {
        Disabled
    }

    public static LogLevel Level;
}
