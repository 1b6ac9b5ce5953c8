// Stand-in for the Unity engine's Component (not served by any registry).
namespace UnityEngine
{
    public class Component : Object
    {
        GameObject _gameObject;

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            _gameObject.SendMessage(methodName, value);
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            // Destroying the Transform here destroys its whole game object; Unity refuses to
            // destroy a Transform and logs an error instead.
            if (this is Transform)
            {
                _gameObject.DestroyNow();
                return;
            }
            if (this is Behaviour b)
            {
                if (_gameObject.activeInHierarchy)
                    b.Deactivate();
                b.Destroyed();
            }
            base.DestroyNow();
            _gameObject.RemoveComponent(this);
        }
    }
}
