// Stand-in for UnityEngine's Application (engine not available here): platform and language, settings kept, OpenURL printed, CaptureScreenshot writes a blank image.
namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // The device's language: a Chinese phone unless a test sets another.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Chinese;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) { Engine.Write("OpenURL: " + url); }

        // Nothing is rendered here: the file written is a blank placeholder image (a 1x1 white PNG).
        public static void CaptureScreenshot(string filename)
        {
            System.IO.File.WriteAllBytes(filename, System.Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
            Engine.Write("CaptureScreenshot: " + filename + " (blank placeholder image)");
        }

        public static void LoadLevelAdditive(string name) { Engine.LoadScene(name, true); }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = false;
            systemLanguage = SystemLanguage.Chinese;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10
    }
}
