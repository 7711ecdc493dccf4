// Stands in for UnityEngine.Screen and SleepTimeout: the screen size (1024 x 768 until the host
// calls SetResolution).
namespace UnityEngine
{
    public static class Screen
    {
        static int s_width = 1024;
        static int s_height = 768;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>Sets the screen size (the host uses it to pick the device's screen).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class SleepTimeout
    {
        public const int SystemSetting = -2;
    }
}
