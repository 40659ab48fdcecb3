// Plain stand-in for the Unity engine: Screen, the window size (1280x720 until SetResolution).
namespace UnityEngine
{
    public static class Screen
    {
        internal static int width { get; private set; } = 1280;
        internal static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void ResetState()
        {
            width = 1280;
            height = 720;
        }
    }
}
