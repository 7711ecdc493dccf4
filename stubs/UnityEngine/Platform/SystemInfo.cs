// Stands in for UnityEngine.SystemInfo: facts about the device. In Unity they are read-only; here
// the setters are host entries (not Unity API) so a player or a test can pick the device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Setter: host entry, not Unity API.</summary>
        public static string deviceModel { get; set; } = "Stand-in Device";
        /// <summary>Setter: host entry, not Unity API. In megabytes.</summary>
        public static int graphicsMemorySize { get; set; } = 1024;
    }
}
