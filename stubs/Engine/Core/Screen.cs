// Stand-in for the engine's Screen: a fixed-size landscape screen whose size the host may set.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, LandscapeLeft = 3, Landscape = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// Fixed at 96 here, while Unity reports the display's actual DPI, or 0 when it cannot
        /// tell.
        /// </summary>
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea => new Rect(0, 0, width, height);

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }
}
