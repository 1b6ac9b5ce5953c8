// Part of the Unity engine stand-in: the scene and the player loop that Unity itself hides. Tests
// and the example call RunFrame to play frames and ClearScene to start from an empty scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const float Step = 0.02f;

        static readonly List<GameObject> _scene = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Plays one frame: Start for behaviours not started yet, FixedUpdate, coroutines waiting
        /// for the fixed update, Update, coroutines waiting for a frame or for time, LateUpdate,
        /// coroutines waiting for the end of the frame, then the destroys asked during the frame.
        /// </summary>
        public static void RunFrame()
        {
            Time.BeginFrame(Step);

            List<Behaviour> behaviours = Behaviours();
            foreach (Behaviour b in behaviours)
            {
                if (!b._started && b.isActiveAndEnabled && !b._destroyed)
                {
                    b._started = true;
                    Invoke(b, "Start", null);
                }
            }

            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or several
            // times per frame depending on the time that has passed.
            Send("FixedUpdate");
            Resume(c => c.Waiting is WaitForFixedUpdate);
            Send("Update");
            Resume(c => c.YieldFrame < Time.frameCount && (c.Waiting == null
                || (c.Waiting is WaitForSeconds && Time.time >= c.ResumeTime - 0.0001f)
                || (c.Waiting is Coroutine inner && inner.Done)));
            Send("LateUpdate");
            Resume(c => c.Waiting is WaitForEndOfFrame);

            foreach (Object o in _pendingDestroy.ToList())
                o.DestroyNow();
            _pendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        /// <summary>
        /// Destroys every object of the scene and resets time and input.
        /// </summary>
        public static void ClearScene()
        {
            foreach (GameObject go in _scene.ToList())
                if (go.transform.parent == null)
                    go.DestroyNow();
            _scene.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
        }

        internal static void Register(GameObject go)
        {
            _scene.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            _scene.Remove(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return _scene.ToList();
        }

        internal static void DestroyAtEndOfFrame(Object o)
        {
            if (!_pendingDestroy.Contains(o))
                _pendingDestroy.Add(o);
        }

        static List<Behaviour> Behaviours()
        {
            var result = new List<Behaviour>();
            foreach (GameObject go in _scene.ToList())
                foreach (Component c in go.ComponentsSnapshot())
                    if (c is MonoBehaviour b)
                        result.Add(b);
            return result;
        }

        static void Send(string message)
        {
            foreach (Behaviour b in Behaviours())
                if (b.isActiveAndEnabled && !b._destroyed && b._started)
                    Invoke(b, message, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo cached) && (value == null || cached == null || cached.GetParameters().Length == 1))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && value == null || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            if (value == null)
                _messages[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Calls a message method found by name; an exception in it is logged and the loop goes on,
        /// as in the engine. Returns whether a method was found.
        /// </summary>
        internal static bool Invoke(Component target, string name, object value)
        {
            if (!(target is MonoBehaviour))
                return false;
            MethodInfo method = FindMethod(target.GetType(), name, value);
            if (method == null)
                return false;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                object result = method.Invoke(target, args);
                // Only a Start that returns an IEnumerator becomes a coroutine here; Unity also
                // runs other messages, such as OnCollisionEnter, as coroutines when they return
                // one.
                if (name == "Start" && result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)target, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new ArgumentNullException(nameof(routine));
            var coroutine = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.Done = true;
                return coroutine;
            }
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (c.Owner == (object)owner && match(c))
                {
                    c.Done = true;
                    _coroutines.Remove(c);
                }
            }
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            if (owner is MonoBehaviour mb)
                StopCoroutine(mb, c => true);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in _coroutines.ToList())
                if (!c.Done && ready(c))
                    Advance(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.Done = true;
                _coroutines.Remove(c);
                return;
            }
            object current = c.Routine.Current;
            if (current is IEnumerator nested)
                current = StartCoroutine(c.Owner, nested, null);
            c.Waiting = current is YieldInstruction ? current : null;
            c.YieldFrame = Time.frameCount;
            if (current is WaitForSeconds wait)
                c.ResumeTime = Time.time + wait.Seconds;
        }
    }
}
