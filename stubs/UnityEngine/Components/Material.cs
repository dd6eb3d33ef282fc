// Stand-in for UnityEngine's Material (engine not available here): keeps its shader, colour and main texture settings.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);

        public Material(Shader shader) { this.shader = shader; }
    }
}
