// Stand-in for UnityEngine's AudioListener (engine not available here): keeps the global volume.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
