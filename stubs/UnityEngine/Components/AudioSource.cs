// Stand-in for UnityEngine's AudioSource (engine not available here): keeps its settings and play state; makes no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        [SerializeField] private bool m_IsPlaying;

        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play() { m_IsPlaying = clip != null; }
        public void Pause() { m_IsPlaying = false; }
        public void Stop() { m_IsPlaying = false; }

        // Plays nothing here.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
        }
    }
}
