// Stand-in for Zenject's InjectAttribute (dependency injection; not served by any registry): marks
// the fields, properties, methods and constructor that a DiContainer fills, whatever their access.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class InjectAttribute : Attribute
    {
    }
}
