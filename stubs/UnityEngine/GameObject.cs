// Stand-in for the Unity engine's GameObject (not served by any registry): components with
// [RequireComponent], activation and the lifecycle it starts, tags, layers, searches and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly HashSet<(GameObject, Type)> _adding = new HashSet<(GameObject, Type)>();

        readonly List<Component> _components = new List<Component>();
        bool _activeSelf = true;

        /// <summary>
        /// Any number is accepted here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be assigned here; Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            _components.Add(t);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform => (Transform)_components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                    return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
                ActivationChanged(!was);
        }

        /// <summary>
        /// Runs Awake and OnEnable, or OnDisable, on this object and on the children whose own
        /// state follows it.
        /// </summary>
        internal void ActivationChanged(bool nowActive)
        {
            foreach (Component c in ComponentsSnapshot())
            {
                if (!(c is Behaviour b))
                    continue;
                if (nowActive)
                    b.Activate();
                else
                    b.Deactivate();
            }
            foreach (Transform child in transform.ChildrenSnapshot())
                if (child.gameObject._activeSelf)
                    child.gameObject.ActivationChanged(nowActive);
        }

        internal List<Component> ComponentsSnapshot()
        {
            return new List<Component>(_components);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            _adding.Add((this, componentType));
            try
            {
                foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
                {
                    Type required = require.m_Type0;
                    if (required.IsAbstract || required.IsInterface || GetComponent(required) != null || _adding.Contains((this, required)))
                        continue;
                    AddComponent(required);
                }
            }
            finally
            {
                _adding.Remove((this, componentType));
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            if (component is Transform replacement)
            {
                transform.HandOver(replacement);
                _components[0] = replacement;
                return replacement;
            }
            _components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
                behaviour.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            result.AddRange(GetComponents<T>());
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.CollectInChildren(result, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            // Compares the whole name only; Unity also reads a name containing '/' as a path
            // through the hierarchy.
            return EngineLoop.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the named method, whatever its access, on every MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in ComponentsSnapshot())
            {
                if (!(c is MonoBehaviour) || c._destroyed)
                    continue;
                received |= EngineLoop.Invoke(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (Component c in ComponentsSnapshot())
                if (c is Behaviour b && wasActive)
                    b.Deactivate();
            foreach (Component c in ComponentsSnapshot())
                if (!(c is Transform))
                    c.DestroyNow();
            transform.SetParent(null, true);
            transform._destroyed = true;
            base.DestroyNow();
            EngineLoop.Unregister(this);
        }

        /// <summary>
        /// Instantiate's copy: a new hierarchy with the serialized fields of every component, its
        /// references inside the hierarchy pointing to the copies; it wakes when it is active.
        /// </summary>
        internal GameObject CloneHierarchy(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CreateCopies(map, parent);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopySerializedFields(source, pair.Value, map);
            copy.name = name + "(Clone)";
            if (copy.activeInHierarchy)
                copy.ActivationChanged(true);
            return copy;
        }

        GameObject CreateCopies(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name) { layer = layer, tag = tag, _activeSelf = false };
            if (transform.GetType() != typeof(Transform))
                copy.AddComponent(transform.GetType());
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in _components)
            {
                if (c is Transform)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy._components.Add(cc);
                map[c] = cc;
                if (c is Behaviour b)
                    ((Behaviour)cc).SetEnabledSilently(b.enabled);
            }
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.CreateCopies(map, copy.transform);
            copy._activeSelf = _activeSelf;
            return copy;
        }
    }
}
