using System;
using System.Collections.Generic;
using UnityEngine;
using Obi;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// This class implements a manager for one or more Deformable Terrains
    /// </summary>
    [RequireComponent(typeof(ObiSolver))]
    [RequireComponent(typeof(ObiEmitter))]
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// Speed at which the particles grow or decrease size when interpolating size
        /// </summary>
        [Tooltip("Speed at which the particles grow or decrease size when interpolating size")]
        public float particleSizeInterpolationSpeed = 0.1f;

        /// <summary>
        /// Size at which particles start or end their lifes while growing or decreasing size
        /// </summary>
        [Tooltip("Size at which particles start or end their lifes while growing or decreasing size")]
        public float particleMinimumSize = 0.01f;
        /// <summary>
        /// When we register pieces to collide with particles on runtime, they will have this collision material set on the new Obi Collider
        /// </summary>
        [Tooltip("When we register pieces to collide with particles on runtime, they will have this collision material set on the new Obi Collider")]
        public ObiCollisionMaterial _defaultObiCollisionMaterial;

        #region Public Accessors
        /// <summary>
        /// This exposes the live internal list, not a copy.
        /// </summary>
        public List<DeformableTerrain> DeformableTerrains => _deformableTerrains;

        #endregion

        #region Private Variables        
        private List<TerrainModifier> _terrainModifiers = new List<TerrainModifier>();
        private List<DeformableTerrain> _deformableTerrains = new List<DeformableTerrain>();
        private List<TerrainContactData> _terrainAndContactsDB = new List<TerrainContactData>();
        /// <summary>
        /// -1 means no terrain is registered yet. The first registered terrain sets the required
        /// layer.
        /// </summary>
        private int terrainsLayer = -1;
        private int lastTerrainId = -1;
        private ObiSolver _obiSolver;
        private ObiEmitter _obiEmitter;
        protected internal ObiEmitterShape _obiEmitterShape;

        //collision-related
        private ContactData[] _contacts;
        private int[] _contactIndices;
        private float[] _particleVolumes;
        private float[] _particleSizes;
        private TerrainContactData lastTerrainData;
        private TerrainCollider lastContactTerrainCollider;
        private Component lastContactComponent;

        private float _maxCommonParticleRadius;

        private List<int> _shinkingParticles = new List<int>();
        private List<int> _shrinkingParticlesBackup = new List<int>();

        //particle-collision management
        private int lastContactId = -1;
        /// <summary>
        /// This is the position in _obiEmitter.particleIndices of the last emitted particle. It
        /// goes up in EmitPendingParticles and down on every killed particle.
        /// </summary>
        private int _currentParticle = -1; //current cell of free memory available

        //particle-substitution management        
        //values that we store of a particle when its substituted by a new one
        public List<BornParticleData> _pendingParticlesData = new List<BornParticleData>();

        #endregion

        public event TerrainLoadedHandler OnTerrainLoaded;
        public event TerrainLoadedHandler OnTerrainUnloaded;

        private void Start()
        {
            _obiSolver = GetComponent<ObiSolver>();

            // These arrays are indexed by solver particle index, so they are sized to the solver
            // capacity.
            _contacts = new ContactData[_obiSolver.maxParticles];
            _contactIndices = new int[_obiSolver.maxParticles];
            _obiSolver.OnCollision += OnSolverCollisionEvent;
            _obiSolver.OnStepBegin += OnSolverStepBegan;

            _obiEmitter = GetComponent<ObiEmitter>();
            _obiEmitter.OnKillParticle += OnParticleKilled;

            _particleVolumes = new float[_obiSolver.maxParticles];
            _particleSizes = new float[_obiSolver.maxParticles];

            if (FindObjectsOfType<Manager>().Length > 1)
                Debug.LogError($"There is more than one Deformable Terrain Manager on the scene. " +
                    $"There can be onle one, otherwise errors and repeated computation will happen.");

            // EmitPendingParticles feeds particles through this shape's distribution, so a basic
            // shape is added when none exists.
            _obiEmitterShape = _obiEmitter.GetComponent<ObiEmitterShapeBasic>();
            if (_obiEmitterShape == null)
            {
                _obiEmitterShape = _obiEmitter.gameObject.AddComponent<ObiEmitterShapeBasic>();
                _obiEmitterShape.Emitter = _obiEmitter;
            }
            _currentParticle = -1;
        }

        //receive collision events from emitter, create particles depending on closest terrain.
        private void OnSolverCollisionEvent(object sender, ObiSolver.ObiCollisionEventArgs e)
        {
            // Nothing is to be done only when there are no contacts and no registered terrains.
            if (e.contacts.Count == 0 && _terrainAndContactsDB.Count == 0)
                return;

            // This is the volume of a sphere using the first terrain's particle radius. For a
            // radius of 0.05 it gives about 0.000524.
            float particleVolumeBase = (4f / 3f) * Mathf.PI * Mathf.Pow(_deformableTerrains.Count > 0 ? _deformableTerrains[0].ParticleRadius : _maxCommonParticleRadius, 3); //volume of a sphere          

            //convert collisions to a data structure we can use more easily.
            var eventContacts = e.contacts.Data;
            for (int i = 0; i < e.contacts.Count; ++i)
            {
                //get particle index
                int particle = eventContacts[i].particle;

                //skip particles that are about to be destroyed
                if (_particleSizes[particle] == 0)
                {
                    //get the ObiColliderBase linked to this contact           
                    TerrainCollider tc = null;
                    // Consecutive contacts often hit the same collider, so the last id is cached
                    // to skip the dictionary lookup.
                    if (eventContacts[i].other == lastContactId)
                        tc = lastContactTerrainCollider;
                    else
                    {
                        ObiColliderBase.idToCollider.TryGetValue(eventContacts[i].other, out lastContactComponent);
                        tc = lastContactComponent as TerrainCollider;
                        //set up data for next contact
                        lastContactTerrainCollider = tc;
                        lastContactId = eventContacts[i].other;
                    }

                    //if the collision is not a terrain, check whether it matches a particle detector
                    if (tc == null)
                    {
                        ParticleDetector particleContainer = lastContactComponent.GetComponent<ParticleDetector>();
                        if (particleContainer != null)
                        {
                            if (eventContacts[i].distance < 0) //contact inside of detecting collider
                            {
                                // The emitter's life array is indexed by the actor-local index,
                                // not the solver index.
                                int actorIndex = _obiSolver.particleToActor[particle].indexInActor;

                                //if we need to gather mass and the particle is not destroyed
                                if (particleContainer.gatherMass && _obiEmitter.life[actorIndex] > 0)
                                {
                                    // Mass is the sphere volume times the emitter material's rest
                                    // density.
                                    float particleMass = particleVolumeBase * _obiEmitter.EmitterMaterial.restDensity;
                                    particleContainer.ChangeMass(particleMass);
                                }

                                //if we need to destroy particles colliding
                                if (particleContainer.destroyParticlesOnContact)
                                {
                                    KillParticle(_obiEmitter, actorIndex, false);
                                }
                            }
                        }
                        continue;
                    }

                    //keep only the contact nearest to the surface
                    var contactDistance = eventContacts[i].distance < 0 ? -eventContacts[i].distance : eventContacts[i].distance;
                    
                    // _contacts is reset to float.MaxValue, so the first contact of a particle
                    // always wins. Later contacts replace it only if they are strictly closer to
                    // the surface.
                    if (contactDistance >= Mathf.Abs(_contacts[particle].distance))
                        continue;

                    //get the terrain colliding               
                    //check if the terrain being hit is the last cached in this function.
                    TerrainContactData currentContactData = null;
                    if (lastTerrainData != null && lastTerrainData.collider == tc)
                        currentContactData = lastTerrainData;
                    else
                    {
                        //check the terrain being hit            
                        foreach (TerrainContactData terrainContact in _terrainAndContactsDB)
                        {
                            if (tc == terrainContact.collider) //compare colliders between contact, instead of terrains, to avoid Transform.Create
                            {
                                currentContactData = terrainContact;
                                lastTerrainData = terrainContact; //update cache
                                break;
                            }
                        }
                    }

                    //a terrain collider that is not registered as a deformable terrain is skipped
                    if (currentContactData == null)
                        continue;

                    //keep track of the terrain the particle's contact now belongs to
                    if (_contacts[particle].terrain != currentContactData.terrain)
                    {
                        // Each terrain's counter must equal the number of _contacts entries
                        // pointing to it. The slicing below relies on this, so a particle that
                        // moves between terrains is taken off its old terrain's count.
                        if (_contacts[particle].terrain != null)
                            _terrainAndContactsDB.Find(t => t.terrain == _contacts[particle].terrain).counter--;
                        currentContactData.counter++;
                    }

                    //add volume of these particle to accumulative variable in the terrain
                    _contacts[particle] = new ContactData(currentContactData.terrain, eventContacts[i].distance, _particleVolumes[particle]);
                }
            }

            //send ALL particles from the same terrain at the same time.
            //this makes all these simulations run once per terrain, instead of one per contact.
            //__slice arrays__
            if (_terrainAndContactsDB.Count == 0)
            {
                // _contacts is still reset, so no distances carry over to the next event.
                ClearContactInfo();
                return; //it's not a terrain in any case.
            } 

            int sliceStart = 0;
            int sliceEnd = 0;

            //get a count of the number of contacts in the terrain
            foreach (TerrainContactData terrainContact in _terrainAndContactsDB)
            {
                // Counts of 3 and 2 give the slices [0,2] and [3,4]. A count of 0 gives sliceEnd =
                // sliceStart-1, which makes the consumer loop run zero times.
                sliceEnd = sliceStart + terrainContact.counter - 1; //last contact index = [first contact index + number of contacts - 1]                                     
                terrainContact.sliceStart = sliceStart;
                terrainContact.sliceEnd = sliceEnd;
                // From here on, counter is reused as the write cursor within the terrain's slice.
                terrainContact.counter = 0; //reset this variable, we'll be using later on
                sliceStart = sliceEnd + 1; //we start counting contact indices from this index in the next terrain
            }

            //sort the contact array so terrain indices appear together.
            for (int i = 0; i < _contacts.Length; ++i)
            {
                //get contact
                ContactData c = _contacts[i];
                if (c.terrain == null) continue;

                //get transform index
                TerrainContactData tc = null;
                foreach (TerrainContactData terrainContact in _terrainAndContactsDB)
                {
                    if (terrainContact.terrain == c.terrain)
                    {
                        tc = terrainContact;
                        break;
                    }
                }

                //assign the index of the particle to a position in the array that can be accessed linearly along with the terrain its colliding with.
                _contactIndices[tc.sliceStart + tc.counter] = i;
                //increase counter so we keep track of how many contacts we've indexed for this terrain
                tc.counter++;
            }

            //with the terrains in place, send particle data for each one
            foreach (TerrainContactData terrainContact in _terrainAndContactsDB)
            {
                terrainContact.terrain.NotifyParticlesImpact(_obiSolver, _contacts, _contactIndices, terrainContact.sliceStart, terrainContact.sliceEnd);
            }            
            //__end of slice arrays__

            //clear the arrays (for the next update cycle)
            ClearContactInfo();
        }

       /// <summary>
       /// This must run after every event and after registration. Distances go back to
       /// float.MaxValue so the nearest-contact test starts fresh, and the slices return to 0.
       /// </summary>
       private void ClearContactInfo()
        {
            //for the next simulation loop, reset invalid distances to maximum distance, start indices to -1.
            for (int j = 0; j < _contacts.Length; j++)
            {
                _contacts[j] = new ContactData(null, float.MaxValue, 0);
            }

            for (int j = 0; j < _contactIndices.Length; j++)
            {
                _contactIndices[j] = -1;
            }

            foreach (var terrainAndContact in _terrainAndContactsDB)
            {
                terrainAndContact.counter = 0;
                terrainAndContact.sliceStart = 0;
                terrainAndContact.sliceEnd = 0;
            }
        }

        /// <summary>
        /// particleId and goalSize are stored as given; nothing else is done with them here.
        /// </summary>
        private struct SizeInterpolationData
        {
            public int particleId;
            public float goalSize;                       

            public SizeInterpolationData(int id, float size)
            {
                particleId = id;
                goalSize = size;
            }
        }

        /// <summary>
        /// Data for a particle queued for emission. It is matched by index with the emitter shape's
        /// distribution points.
        /// </summary>
        public struct BornParticleData
        {
            public bool startSmall;
            public float volume;
            public float maxParticleSize;

            public BornParticleData(float vol, bool small, float goalSize)
            {
                volume = vol;
                startSmall = small;
                maxParticleSize = goalSize;
            }
        }

        /// <summary>
        /// counter first holds the contact count and then acts as the slice write cursor in
        /// OnSolverCollisionEvent.
        /// </summary>
        private class TerrainContactData
        {
            public DeformableTerrain terrain;
            public TerrainCollider collider;
            public int counter = 0;
            public int sliceStart = 0;
            public int sliceEnd = 0;

            public TerrainContactData(DeformableTerrain terrain, TerrainCollider collider)
            {
                this.terrain = terrain;
                this.collider = collider;
            }
        }

        public struct ContactData
        { 
            public DeformableTerrain terrain;
            public float distance;
            public float volume;

            public ContactData(DeformableTerrain terrain, float distance, float volume)
            {
                this.terrain = terrain;
                this.distance = distance;
                this.volume = volume;
            }
        }

        /// <summary>
        /// Create particles at the beginning of the frame, so there is time for particles to actually enter the scene
        /// </summary>
        public void EmitPendingParticles()
        {            
            // The distribution and _pendingParticlesData are filled in lockstep, so index i refers
            // to the same particle in both.
            int count = _obiEmitterShape.distribution.Count;

            if (count <= 0)
                return;
            
            for (int i = 0; i < count; i++)
            {
                //if we haven't enough particles in emitter
                if (_currentParticle >= _obiEmitter.NumParticles - 1)
                {
                    //we wont substitute any particle
                    break;
                }

                //tell the emitter to generate a particle at this position for the next frame
                _obiEmitter.EmitParticle(0f);

                var subsData = _pendingParticlesData[i];
                //save data for commited particles
                int iPart = _obiEmitter.particleIndices[++_currentParticle];
                _particleVolumes[iPart] = subsData.volume;
                // A size of 0 marks a fresh particle. This is the only state whose contacts
                // OnSolverCollisionEvent processes.
                _particleSizes[iPart] = 0;
                var quat = UnityEngine.Random.rotation;
                _obiSolver.orientations[iPart] = quat;
                _obiSolver.restOrientations[iPart] = quat;
                _obiSolver.principalRadii[iPart] = new Vector3(subsData.maxParticleSize,
                    subsData.maxParticleSize, subsData.maxParticleSize);                
            }

            //push data to GPU and clear temporary data
            _obiEmitter.PushDataToSolver(ParticleData.POSITIONS);
            _obiEmitterShape.distribution.Clear();
            _pendingParticlesData.Clear();
        }

        public float GetParticleVolume(ObiEmitter emitter, int index)
        {
            return _particleVolumes[index];
        }

        /// <summary>
        /// This method kills a particle from the solver. The solver is the one to manager when to delete the full particle struct from the simulation
        /// </summary>
        /// <param name="emitter">The emitter to which the particle belongs</param>
        /// <param name="actorIndex">Index local to the emitter actor</param>
        /// <param name="interpolate">If we want the particle to end its life by shrinking</param>
        internal void KillParticle(ObiEmitter emitter, int actorIndex, bool interpolate)
        {
            // With interpolate set, the particle shrinks in Update until particleMinimumSize and
            // is then killed. Otherwise its life is zeroed now.
            if (interpolate)
                _shinkingParticles.Add(emitter.particleIndices[actorIndex]);
            else
                _obiEmitter.life[actorIndex] = 0;
            // Size -1 excludes the particle from collision handling straight away, even while it
            // is still shrinking.
            _particleSizes[emitter.particleIndices[actorIndex]] = -1;
        }

        private void OnParticleKilled(object sender, ObiEmitter.ObiParticleEventArgs e)
        {
            // Keeps the emission cursor in step with the particles the emitter removes.
            _currentParticle--;
        }

        public void RegisterParticleCollider(Collider collider)
        {
            // An ObiCollider is added when missing, so any Unity collider can take part in
            // particle collisions.
            ObiCollider coll = collider.gameObject.GetComponent<ObiCollider>();

            if (coll == null)
            {
                coll = collider.gameObject.AddComponent<ObiCollider>();
            }

            if(coll == null)
            {
                Debug.LogError($"Cannot register this collider ({collider.gameObject.name} as a particle collider for Obi on DeformableTerrains");
                return;
            }

            if (_defaultObiCollisionMaterial != null)
            {
                coll.CollisionMaterial = _defaultObiCollisionMaterial;
            }
        }

        /// <summary>
        /// Terrains run their frame actions before modifiers, and particles queued during the step
        /// are emitted last.
        /// </summary>
        private void OnSolverStepBegan(object sender, EventArgs e)
        {
            foreach (var deformableTerrain in _deformableTerrains)
            {
                deformableTerrain.FrameStartupActions();
            }

            foreach (var terrainModifier in _terrainModifiers)
            {
                terrainModifier.FrameStartupActions();
            }

            EmitPendingParticles();
        }

        /// <summary>
        /// Unsubscribes from the solver so it does not call into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _terrainAndContactsDB.Clear();
            _obiSolver.OnStepBegin -= OnSolverStepBegan;
            _obiSolver.OnCollision -= OnSolverCollisionEvent;
        }

        private void Update()
        {
            if (this._deformableTerrains.Count <= 0)
                return;

            // Double buffer: particles still shrinking are copied to the backup, and the lists are
            // swapped. Killed particles therefore drop out.
            _shrinkingParticlesBackup.Clear();

            _shinkingParticles.RemoveDuplicatesAndSortList();
            foreach (var s_particle in _shinkingParticles)
            {
                var solverParticle = _obiSolver.particleToActor[s_particle];
                // Only the x radius is read, since radii are kept uniform. At speed 0.1 and
                // deltaTime 0.02 the radius shrinks by 0.002 per frame.
                float size = _obiSolver.principalRadii[s_particle].x - particleSizeInterpolationSpeed * Time.deltaTime;

                if (size > particleMinimumSize)
                {
                    _shrinkingParticlesBackup.Add(s_particle);
                    _obiSolver.principalRadii[s_particle] = new Vector3(size, size, size);
                }
                else
                {                    
                    KillParticle(solverParticle.actor as ObiEmitter, solverParticle.indexInActor, false);
                }
            }
            List<int> temp = _shinkingParticles;
            _shinkingParticles = _shrinkingParticlesBackup;
            _shrinkingParticlesBackup = temp;                                        
        }

        public void RegisterTerrain(DeformableTerrain terrain)
        {
            if (terrainsLayer == -1)
            {
                terrainsLayer = terrain.gameObject.layer;                
            }
            else if(terrain.gameObject.layer != terrainsLayer)
            {
                Debug.LogError($"All deformable terrains registered in this Deformable Terrains Manager should have the same layer set. {terrain.gameObject.name} should have {LayerMask.LayerToName(terrainsLayer)}");
            }
            
            _deformableTerrains.Add(terrain);            

            // Ids only ever increase, so an unregistered terrain's id is not reused.
            terrain.Initialize(this, _obiSolver, _obiEmitter, ++lastTerrainId);

            if (_deformableTerrains.Count > 1)
            {
                if (!Mathf.Approximately(terrain.ParticleRadius, _maxCommonParticleRadius))
                {
                    Debug.LogWarning("Particle Radius is different for each deformable terrain associated with the same Solver. This will give differences of mass calculation until this is fixed.");
                }
            }
            else
            {
                //tweak the emission material so its good for the terrain in question
                ObiEmitterMaterial emitterMaterial = Instantiate(_obiEmitter.EmitterMaterial);
                // With d = 0.1, d³ = 0.001, so the resolution is 1.
                float resolution = 1.0f / (1000.0f * Mathf.Pow(terrain.ParticleDiameter, 3));
                emitterMaterial.resolution = resolution;
                _obiEmitter.EmitterMaterial = emitterMaterial;
                emitterMaterial.CommitChanges();
            }
            // Despite its name, this keeps the smallest particle radius among the registered
            // terrains.
            _maxCommonParticleRadius = _deformableTerrains.Count > 1
                ? Mathf.Min(_maxCommonParticleRadius, terrain.ParticleRadius)
                : terrain.ParticleRadius;

            terrain.OnParticleMerged += OnTerrainParticleMerged;

            _terrainAndContactsDB.Add(new TerrainContactData(terrain, terrain.Collider));
            // Resets slices and contacts so the new entry starts from a clean state.
            ClearContactInfo();
            OnTerrainLoaded?.Invoke(terrain.Id);
        }

        public void UnregisterTerrain(DeformableTerrain terrain)
        {
            TerrainContactData tc = null;
            foreach (var terrainCont in _terrainAndContactsDB)
            {
                if(terrainCont.terrain == terrain)
                {
                    tc = terrainCont;
                }
            }

            if(tc != null)
                _terrainAndContactsDB.Remove(tc);
            // Clearing the collider cache keeps it from pointing at a removed entry.
            lastTerrainData = null;
            OnTerrainUnloaded?.Invoke(terrain.Id);
            _deformableTerrains.Remove(terrain);
        }

        /// <summary>
        /// Returns the first terrain, in registration order, whose MaximumBounds intersects the
        /// collider's bounds, or null if none does.
        /// </summary>
        public DeformableTerrain GetNearestTerrain(Collider collider)
        {
            foreach (DeformableTerrain terrain in _deformableTerrains)
            {
                if (terrain.MaximumBounds.Intersects(collider.bounds))
                    return terrain;
            }

            return null;
        }

        public DeformableTerrain GetCollidingTerrain(Collider collider)
        {
            foreach (DeformableTerrain terrain in _deformableTerrains)
            {
                if (terrain.Bounds.Intersects(collider.bounds))
                    return terrain;
            }

            return null;
        }

        public DeformableTerrain GetTerrain(int id)
        {
            foreach (DeformableTerrain terrain in _deformableTerrains)
            {
                if (terrain.Id == id)
                    return terrain;
            }

            return null;
        }

        void OnTerrainParticleMerged(int id, ObiEmitter emitter)
        {
            // Merged particles shrink out rather than vanishing at once.
            KillParticle(emitter, id, true);
        }

        public void RegisterTerrainModifier(TerrainModifier modifier)
        {
            _terrainModifiers.Add(modifier);            
            modifier.OnTerrainCut += OnTerrainCut;
            modifier.Manager = this;
            modifier.IsInitialized = true;
        }

        void OnTerrainCut(DeformableTerrain terrain, int x, int z, float distance)
        {
            terrain.Cut(x, z, distance, false);
        }

        public void UnregisterTerrainModifier(TerrainModifier modifier)
        {
            _terrainModifiers.Remove(modifier);
        }

        public delegate void TerrainLoadedHandler(int id);
    }
}
