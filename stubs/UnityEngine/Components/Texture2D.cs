// Stand-in for UnityEngine's Texture2D (engine not available here): a blank image asset.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
