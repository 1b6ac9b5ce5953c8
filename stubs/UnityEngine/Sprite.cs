// Stand-in for the Unity engine's Sprite (not served by any registry): an image asset that UI
// images show; it holds no pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
