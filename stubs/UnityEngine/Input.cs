// Stand-in for the Unity engine's Input (not served by any registry). The keyboard is a device:
// SetKey, which the engine does not have, lets the example and tests press and release keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

        /// <summary>
        /// Presses or releases a key; GetKeyDown reports a press during the next frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && _held.Add(key))
                _down.Add(key);
            else if (!pressed)
                _held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => _held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void EndFrame()
        {
            _down.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            EndFrame();
        }
    }
}
