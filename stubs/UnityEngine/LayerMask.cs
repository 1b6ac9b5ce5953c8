// Stand-in for the Unity engine's LayerMask (not served by any registry): a bit per layer, with
// the engine's built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] _builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < _builtIn.Length ? _builtIn[layer] : "";
        }
    }
}
