// Stand-in for TextMesh Pro's TextMeshPro (3D text component; no rendering here): keeps the text and colour set on it.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField]
        private string m_text = string.Empty;
        [SerializeField]
        private Color m_fontColor = new Color(1f, 1f, 1f, 1f);

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }
    }
}
