// Stand-in for the Unity engine's Behaviour (not served by any registry): the enabled flag and
// the Awake, OnEnable, OnDisable and OnDestroy messages it drives.
namespace UnityEngine
{
    /// <summary>
    /// isActiveAndEnabled here reads only the enabled flag and the object's activity, so it can be
    /// true before OnEnable runs, unlike Unity, which waits for OnEnable.
    /// </summary>
    public class Behaviour : Component
    {
        bool _enabled = true;
        bool _awake;
        bool _enabledState;
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (!_awake || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    Enable();
                else
                    Disable();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }

        internal void Activate()
        {
            if (!_awake)
            {
                _awake = true;
                EngineLoop.Invoke(this, "Awake", null);
            }
            if (_enabled && !_destroyed && gameObject.activeInHierarchy)
                Enable();
        }

        internal void Deactivate()
        {
            Disable();
            EngineLoop.StopCoroutines(this);
        }

        void Enable()
        {
            if (_enabledState)
                return;
            _enabledState = true;
            EngineLoop.Invoke(this, "OnEnable", null);
        }

        void Disable()
        {
            if (!_enabledState)
                return;
            _enabledState = false;
            EngineLoop.Invoke(this, "OnDisable", null);
        }

        internal void Destroyed()
        {
            EngineLoop.StopCoroutines(this);
            if (_awake)
                EngineLoop.Invoke(this, "OnDestroy", null);
        }
    }
}
