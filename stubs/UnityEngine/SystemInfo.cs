// Stand-in for the Unity engine: device information (fixed values of a plain desktop device)
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
        /// <summary>
        /// This value is fixed, as are those below, while Unity reports the running device.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return "PC"; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string processorType { get { return "Generic"; } }
        public static int systemMemorySize { get { return 1024; } }
    }
}
