// Stand-in for Zenject's DiContainer (dependency injection; not served by any registry): the
// bindings installers make, resolution of a contract (or of List<T>, IEnumerable<T> and T[] with
// every matching binding), construction through the [Inject], only or parameterless constructor,
// and injection of [Inject] fields, properties and methods, base classes first. AsSingle shares
// one instance per concrete type among all the bindings to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        readonly List<Binder> _bindings = new List<Binder>();
        readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();

        public Binder Bind<TContract>()
        {
            return Add(new Binder(new[] { typeof(TContract) }, typeof(TContract)));
        }

        public Binder BindAllInterfaces<T>()
        {
            return Add(new Binder(typeof(T).GetInterfaces(), typeof(T)));
        }

        public Binder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        /// <summary>
        /// Binds TFactory; each factory made for an injection creates TValue as the binding says
        /// (FromPrefab, or a constructed object).
        /// </summary>
        public Binder BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
        {
            var binder = new Binder(new[] { typeof(TFactory) }, typeof(TFactory));
            binder.MakeFactory = () =>
            {
                var factory = (TFactory)Create(typeof(TFactory), false, null);
                factory.Creator = () => (TValue)Create(typeof(TValue), false, binder);
                return factory;
            };
            return Add(binder);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        public void Inject(object instance)
        {
            Type target = instance.GetType();
            var hierarchy = new List<Type>();
            for (Type t = target; t != null && t != typeof(object); t = t.BaseType)
                hierarchy.Insert(0, t);

            foreach (Type t in hierarchy)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                    if (field.IsDefined(typeof(InjectAttribute)))
                        field.SetValue(instance, Resolve(field.FieldType, target));
                foreach (PropertyInfo property in t.GetProperties(Declared))
                    if (property.IsDefined(typeof(InjectAttribute)))
                        property.SetValue(instance, Resolve(property.PropertyType, target));
            }
            foreach (Type t in hierarchy)
                foreach (MethodInfo method in t.GetMethods(Declared))
                    if (method.IsDefined(typeof(InjectAttribute)))
                        Call(() => method.Invoke(instance, Arguments(method, target)));
        }

        internal List<GameObject> Prefabs()
        {
            return _bindings.Where(b => b.Prefab != null).Select(b => b.Prefab).ToList();
        }

        /// <summary>
        /// Nothing binds DiContainer to itself unless an installer adds that binding, so a request
        /// for DiContainer fails here. Zenject binds each container to itself so that it can be
        /// injected.
        /// </summary>
        internal object Resolve(Type contract, Type target)
        {
            List<Binder> found = Matching(contract, target);
            if (found.Count == 1)
                return Produce(found[0]);
            if (found.Count > 1)
                throw new ZenjectException("Found " + found.Count + " bindings of '" + contract.Name + "' for " + Describe(target) + " where one was expected");

            Type element = ElementType(contract);
            if (element == null)
                throw new ZenjectException("Unable to resolve '" + contract.Name + "' for " + Describe(target) + ": no binding of it is visible there");
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (Binder binder in Matching(element, target))
                list.Add(Produce(binder));
            if (!contract.IsArray)
                return list;
            Array array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        Binder Add(Binder binder)
        {
            _bindings.Add(binder);
            return binder;
        }

        List<Binder> Matching(Type contract, Type target)
        {
            return _bindings.Where(b => b.Contracts.Contains(contract) && b.VisibleTo(target)).ToList();
        }

        static Type ElementType(Type contract)
        {
            if (contract.IsArray)
                return contract.GetElementType();
            if (contract.IsGenericType && (contract.GetGenericTypeDefinition() == typeof(List<>) || contract.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
                return contract.GetGenericArguments()[0];
            return null;
        }

        object Produce(Binder binder)
        {
            if (binder.HasInstance)
                return binder.Instance;
            if (binder.MakeFactory != null)
                return binder.MakeFactory();
            if (binder.Single && _singles.TryGetValue(binder.Concrete, out object single))
                return single;
            return Create(binder.Concrete, binder.Single, binder);
        }

        /// <summary>
        /// A new instance, kept as the concrete type's single one before its members are injected,
        /// so that they may refer back to it.
        /// </summary>
        object Create(Type concrete, bool single, Binder binder)
        {
            if (binder != null && binder.UsesPrefab)
                return FromPrefab(concrete, binder.Prefab, single);
            object instance = Construct(concrete);
            if (single)
                _singles[concrete] = instance;
            Inject(instance);
            return instance;
        }

        object FromPrefab(Type concrete, GameObject prefab, bool single)
        {
            GameObject copy = Object.Instantiate(prefab);
            // If the copy has no component of the concrete type, null is returned and kept as the
            // single instance. Zenject's prefab bindings throw in that case.
            Component component = copy.GetComponentsInChildren<Component>(true).FirstOrDefault(concrete.IsInstanceOfType);
            if (single)
                _singles[concrete] = component;
            foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(behaviour);
            copy.SetActive(true);
            return component;
        }

        object Construct(Type concrete)
        {
            ConstructorInfo[] constructors = concrete.GetConstructors(Declared);
            ConstructorInfo constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? (constructors.Length == 1 ? constructors[0] : constructors.FirstOrDefault(c => c.GetParameters().Length == 0));
            object[] arguments = Arguments(constructor, concrete);
            return Call(() => constructor.Invoke(arguments));
        }

        object[] Arguments(MethodBase method, Type target)
        {
            return method.GetParameters().Select(p => Resolve(p.ParameterType, target)).ToArray();
        }

        static object Call(Func<object> invoke)
        {
            try
            {
                return invoke();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static string Describe(Type target)
        {
            return target == null ? "a direct Resolve" : "'" + target.Name + "'";
        }
    }
}
