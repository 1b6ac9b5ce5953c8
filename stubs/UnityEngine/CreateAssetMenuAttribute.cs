// Stand-in for the Unity engine's CreateAssetMenu attribute (not served by any registry): the
// editor's asset menu entry of a ScriptableObject; nothing reads it here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
