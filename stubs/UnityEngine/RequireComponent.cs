// Stand-in for the Unity engine's RequireComponent attribute (not served by any registry).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        internal IEnumerable<Type> Types()
        {
            foreach (Type t in new[] { m_Type0, m_Type1, m_Type2 })
                if (t != null)
                    yield return t;
        }
    }
}
