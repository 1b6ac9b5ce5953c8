// Stand-in for the Unity engine's Light (not served by any registry): a light is on while the
// component is enabled; it lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
