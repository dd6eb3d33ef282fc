// Stand-in for UnityEngine's Renderer (engine not available here): keeps enabled and its material; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material material
        {
            // Gives the set material itself, never a copy, unlike Unity, which clones the shared
            // material for this renderer on first read.
            get { if (m_Material == null) m_Material = new Material((Shader)null); return m_Material; }
            set { m_Material = value; }
        }
    }
}
