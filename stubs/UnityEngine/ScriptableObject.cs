// Stand-in for the Unity engine's ScriptableObject (not served by any registry): an asset object
// made with CreateInstance, which runs its Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.Wake();
            return instance;
        }

        protected internal override Object CloneObject()
        {
            var copy = (ScriptableObject)base.CloneObject();
            copy.Wake();
            return copy;
        }

        void Wake()
        {
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                for (Type t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null)
                    {
                        // An exception from Awake or OnEnable leaves CreateInstance wrapped in a
                        // TargetInvocationException, whereas Unity logs it and still returns the
                        // instance.
                        m.Invoke(this, null);
                        break;
                    }
                }
            }
        }
    }
}
