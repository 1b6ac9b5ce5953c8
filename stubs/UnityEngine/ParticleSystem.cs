// Stand-in for the Unity engine's ParticleSystem (not served by any registry): the settings its
// modules read and write (trigger colliders, start lifetime); it emits and draws no particles.
// As in the engine, a module is a view on its particle system: writing to a copy of it changes
// the system.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] List<Component> _triggerColliders = new List<Component>();
        [SerializeField] bool _triggerEnabled;
        [SerializeField] float _startLifetime = 5f;

        public TriggerModule trigger => new TriggerModule(this);

        public MainModule main => new MainModule(this);

        public struct TriggerModule
        {
            readonly ParticleSystem _system;

            internal TriggerModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._triggerEnabled; }
                set { _system._triggerEnabled = value; }
            }

            public void SetCollider(int index, Component collider)
            {
                List<Component> colliders = _system._triggerColliders;
                while (colliders.Count <= index)
                    colliders.Add(null);
                colliders[index] = collider;
            }

            public Component GetCollider(int index)
            {
                return index < _system._triggerColliders.Count ? _system._triggerColliders[index] : null;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(_system._startLifetime); }
                set { _system._startLifetime = value.constant; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
