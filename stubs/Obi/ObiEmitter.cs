// Stand-in for the Obi particle physics engine's emitter (not served by any registry): capacity
// particles reserved in the solver, the active ones first in particleIndices; EmitParticle
// activates the next one at the next point of its shape's distribution; each step life runs down,
// and particles whose life reaches 0 are killed (swapped behind the active ones) and reported by
// OnKillParticle.
using System;
using UnityEngine;

namespace Obi
{
    public class ObiEmitter : ObiActor
    {
        public class ObiParticleEventArgs : EventArgs
        {
            public int index;

            public ObiParticleEventArgs(int index)
            {
                this.index = index;
            }
        }

        public int capacity = 1000;
        public float speed = 0.25f;
        public float lifespan = Mathf.Infinity;

        int[] _particleIndices;
        float[] _life;

        public event EventHandler<ObiParticleEventArgs> OnKillParticle;

        public ObiEmitterMaterial EmitterMaterial { get; set; }

        public int ActiveParticles { get; private set; }

        public int NumParticles => particleIndices.Length;

        /// <summary>
        /// Solver index of each particle of the emitter, by its index in the emitter.
        /// </summary>
        public int[] particleIndices
        {
            get
            {
                if (_particleIndices == null)
                {
                    _particleIndices = solver.Reserve(this, capacity);
                    _life = new float[_particleIndices.Length];
                }
                return _particleIndices;
            }
        }

        public float[] life
        {
            get
            {
                _ = particleIndices;
                return _life;
            }
        }

        public bool EmitParticle(float offset)
        {
            if (ActiveParticles >= NumParticles)
                return false;

            ObiSolver s = solver;
            ObiEmitterShape shape = GetComponentInChildren<ObiEmitterShape>();
            Vector3 position = transform.position;
            Vector3 velocity = Vector3.zero;
            if (shape != null && shape.distribution.Count > 0)
            {
                ObiEmitterShape.DistributionPoint point = shape.distribution.Next();
                position = shape.transform.position + point.position;
                velocity = point.velocity * speed;
            }

            int k = ActiveParticles++;
            int particle = _particleIndices[k];
            float resolution = EmitterMaterial != null ? EmitterMaterial.resolution : 1;
            float radius = 0.05f / Mathf.Pow(resolution, 1f / 3f);
            s.positions[particle] = position;
            s.velocities[particle] = velocity;
            s.principalRadii[particle] = new Vector3(radius, radius, radius);
            s.invMasses[particle] = 1;
            _life[k] = lifespan;
            return true;
        }

        internal void UpdateParticles(float deltaTime)
        {
            _ = particleIndices;
            for (int i = ActiveParticles - 1; i >= 0; i--)
            {
                _life[i] -= deltaTime;
                if (_life[i] <= 0)
                    Kill(i);
            }
        }

        void Kill(int index)
        {
            int last = --ActiveParticles;
            Swap(index, last);
            OnKillParticle?.Invoke(this, new ObiParticleEventArgs(last));
        }

        void Swap(int a, int b)
        {
            ObiSolver s = solver;
            int pa = _particleIndices[a];
            _particleIndices[a] = _particleIndices[b];
            _particleIndices[b] = pa;
            float life = _life[a];
            _life[a] = _life[b];
            _life[b] = life;
            s.particleToActor[_particleIndices[a]].indexInActor = a;
            s.particleToActor[_particleIndices[b]].indexInActor = b;
        }
    }
}
