// Stand-in for Unity's UnityEngine.Screen (not the real engine): the window size in pixels, 1920x1080 until
// SetResolution (which the host may call too) changes it. There is no window, so full screen is not kept.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
