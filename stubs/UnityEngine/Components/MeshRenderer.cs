// Stand-in for UnityEngine's MeshRenderer (engine not available here): a Renderer.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
