// Stand-in for the Unity engine's LayerMask (not served by any registry): a bit per layer, with
// the engine's built-in layer names.
using System;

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

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < _builtIn.Length ? _builtIn[layer] : "";
        }

        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(_builtIn, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
