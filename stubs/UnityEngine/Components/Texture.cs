// Stand-in for UnityEngine's Texture (engine not available here): a blank image asset.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
