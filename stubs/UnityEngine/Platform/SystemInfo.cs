// Stands in for UnityEngine.SystemInfo: facts about the device. In Unity they are read-only; here
// the setters are host entries (not Unity API) so a player or a test can pick the device.
namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string deviceModel { get; set; } = "Stand-in Device";
        /// <summary>Setter: host entry, not Unity API. In megabytes.</summary>
        public static int graphicsMemorySize { get; set; } = 1024;
        /// <summary>Setter: host entry, not Unity API. In megabytes.</summary>
        public static int systemMemorySize { get; set; } = 2048;
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string deviceName { get; set; } = "stand-in";
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000000";
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string operatingSystem { get; set; } = "Stand-in OS";
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static int processorCount { get; set; } = 4;
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static bool supportsAccelerometer { get; set; } = true;
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static bool supportsGyroscope { get; set; } = false;
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static bool supportsVibration { get; set; } = true;
    }
}
