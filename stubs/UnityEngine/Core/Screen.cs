// Stand-in for UnityEngine's Screen and Resolution (engine not available here): a 1280x720 device screen.
namespace UnityEngine
{
    public static class Screen
    {
        private const int DeviceWidth = 1280, DeviceHeight = 720;

        public static int width { get; private set; } = DeviceWidth;

        public static int height { get; private set; } = DeviceHeight;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = DeviceWidth, height = DeviceHeight }; }
        }

        /// <summary>
        /// The new size applies at once here, and fullscreen is ignored; Unity switches only once
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = DeviceWidth;
            height = DeviceHeight;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
