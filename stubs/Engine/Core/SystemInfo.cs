// Stand-in for the engine's SystemInfo: a desktop machine without sensors.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "00000000000000000000000000000001";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => "Linux";
        public static bool supportsGyroscope => false;
    }
}
