// Stand-in for Zenject's binder chain (dependency injection; not served by any registry): what a
// Bind call binds (contracts), to what (a concrete type, an instance or a component of a prefab),
// whether one instance is shared (AsSingle) and to whom the binding is visible (WhenInjectedInto).
using System;
using UnityEngine;

namespace Zenject
{
    public class Binder
    {
        internal readonly Type[] Contracts;
        internal Type Concrete;
        internal object Instance;
        internal bool HasInstance;
        internal GameObject Prefab;
        internal bool UsesPrefab;
        internal bool Single;
        internal Type Condition;
        internal Func<object> MakeFactory;

        internal Binder(Type[] contracts, Type concrete)
        {
            Contracts = contracts;
            Concrete = concrete;
        }

        public Binder To<TConcrete>()
        {
            Concrete = typeof(TConcrete);
            return this;
        }

        public Binder FromInstance(object instance)
        {
            Concrete = instance.GetType();
            Instance = instance;
            HasInstance = true;
            return this;
        }

        /// <summary>
        /// The prefab is a GameObject or one of its components. Each new instance is a copy of its
        /// GameObject, injected, then activated; the bound object is the first component of the
        /// concrete type in it.
        /// </summary>
        public Binder FromPrefab(UnityEngine.Object prefab)
        {
            Prefab = prefab is Component component ? component.gameObject : prefab as GameObject;
            UsesPrefab = true;
            return this;
        }

        public Binder AsSingle()
        {
            Single = true;
            return this;
        }

        public Binder WhenInjectedInto<T>()
        {
            Condition = typeof(T);
            return this;
        }

        internal bool VisibleTo(Type target)
        {
            return Condition == null || (target != null && Condition.IsAssignableFrom(target));
        }
    }
}
