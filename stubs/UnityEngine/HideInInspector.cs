// Stand-in for the Unity engine's HideInInspector attribute, an inspector aid (not served by any
// registry).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }
}
