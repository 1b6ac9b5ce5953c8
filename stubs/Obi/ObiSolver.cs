// Stand-in for the Obi particle physics engine's solver (not served by any registry): particle
// arrays indexed by solver index, and a step each FixedUpdate that raises OnStepBegin, updates
// its emitters, finds the contacts of their active particles with the scene's ObiColliders and
// raises OnCollision. Particles are not moved: there is no other dynamics.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public class ObiSolver : MonoBehaviour
    {
        public class ParticleInActor
        {
            public ObiActor actor;
            public int indexInActor;
        }

        public class ObiCollisionEventArgs : EventArgs
        {
            public ObiContactList contacts = new ObiContactList();
        }

        int _maxParticles;
        int _reserved;

        public Vector4[] positions;
        public Vector4[] velocities;
        public Quaternion[] orientations;
        public Quaternion[] restOrientations;
        public Vector4[] principalRadii;
        public float[] invMasses;
        public ParticleInActor[] particleToActor;

        public event EventHandler OnStepBegin;
        public event EventHandler<ObiCollisionEventArgs> OnCollision;

        public ObiSolver()
        {
            maxParticles = 1000;
        }

        /// <summary>
        /// Size of the particle arrays; setting it empties them.
        /// </summary>
        public int maxParticles
        {
            get { return _maxParticles; }
            set
            {
                _maxParticles = value;
                _reserved = 0;
                positions = new Vector4[value];
                velocities = new Vector4[value];
                orientations = new Quaternion[value];
                restOrientations = new Quaternion[value];
                principalRadii = new Vector4[value];
                invMasses = new float[value];
                particleToActor = new ParticleInActor[value];
                for (int i = 0; i < value; i++)
                    particleToActor[i] = new ParticleInActor();
            }
        }

        /// <summary>
        /// Gives an actor a block of solver indices.
        /// </summary>
        internal int[] Reserve(ObiActor actor, int count)
        {
            count = Mathf.Min(count, _maxParticles - _reserved);
            var indices = new int[count];
            for (int i = 0; i < count; i++)
            {
                indices[i] = _reserved + i;
                particleToActor[indices[i]].actor = actor;
                particleToActor[indices[i]].indexInActor = i;
            }
            _reserved += count;
            return indices;
        }

        void FixedUpdate()
        {
            OnStepBegin?.Invoke(this, EventArgs.Empty);

            var emitters = new List<ObiEmitter>();
            foreach (ObiEmitter emitter in FindObjectsOfType<ObiEmitter>())
            {
                if (emitter.enabled && emitter.solver == this)
                {
                    emitter.UpdateParticles(Time.fixedDeltaTime);
                    emitters.Add(emitter);
                }
            }

            var args = new ObiCollisionEventArgs();
            ObiColliderBase[] colliders = FindObjectsOfType<ObiColliderBase>();
            foreach (ObiEmitter emitter in emitters)
            {
                for (int i = 0; i < emitter.ActiveParticles; i++)
                {
                    int particle = emitter.particleIndices[i];
                    foreach (ObiColliderBase collider in colliders)
                    {
                        if (collider.enabled && collider.Distance(positions[particle], principalRadii[particle].x, out float distance))
                            args.contacts.Add(new ObiContact { particle = particle, other = collider.Id, distance = distance });
                    }
                }
            }
            OnCollision?.Invoke(this, args);
        }
    }
}
