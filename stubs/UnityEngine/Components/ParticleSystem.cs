// Stand-in for UnityEngine's ParticleSystem (engine not available here): keeps its start colour and play state; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        [SerializeField] private bool m_IsPlaying;

        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play() { m_IsPlaying = true; }
        public void Stop() { m_IsPlaying = false; }
    }
}
