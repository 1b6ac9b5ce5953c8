// Stand-in for the Unity engine's SerializeField attribute (not served by any registry): Instantiate
// copies the fields that carry it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
