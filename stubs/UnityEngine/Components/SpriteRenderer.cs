// Stand-in for UnityEngine's SpriteRenderer (engine not available here): a Renderer that keeps its colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
