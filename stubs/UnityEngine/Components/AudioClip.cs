// Stand-in for UnityEngine's AudioClip (engine not available here): a silent clip asset.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>
        /// Always 0 here; in Unity it is the clip's duration in seconds.
        /// </summary>
        public float length { get { return m_Length; } }
    }
}
