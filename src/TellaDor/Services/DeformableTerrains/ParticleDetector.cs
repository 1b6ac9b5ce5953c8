using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Particle contacts come through the solver, so the detector needs an ObiCollider.
    /// </summary>
    [RequireComponent(typeof(Obi.ObiCollider))]
    /// <summary>
    /// This class implements methods for a collider to be activated when the solver particles collide with it.
    /// </summary>
    public class ParticleDetector : MonoBehaviour
    {
        /// <summary>
        /// The mass will be reset to 0 every fixed update, useful to know the current mass inside the collider
        /// </summary>
        [Tooltip("The mass will be reset to 0 every fixed update, useful to know the current mass inside the collider")]
        public bool resetMassEveryFixedUpdate = true;
        /// <summary>
        /// Every particle it touches will be destroyed
        /// </summary>
        [Tooltip("Every particle it touches will be destroyed")]
        public bool destroyParticlesOnContact = false;
        /// <summary>
        /// It will gather any mass information of the particles inside it
        /// </summary>
        [Tooltip("It will gather any mass information of the particles inside it")]
        public bool gatherMass = false;
        /// <summary>
        /// Debug functionality. Prints on console the current mass in the counter.
        /// </summary>
        [Tooltip("Debug functionality. Prints on console the current mass in the counter.")]
        public bool debugMass = false;

        /// <summary>
        /// Starting with an empty handler lets OnMassVariation be called without a null check.
        /// </summary>
        public event MassVariation OnMassVariation = (float a) => {};
        private float _mass = 0f;
        private float _previousMass = 0f;
        private bool massHasChanged = false;
        private Coroutine _endOfFrameActions;

        #region Public Accessors
        public float Mass => _mass;
        #endregion

        public delegate void MassVariation(float newMass);

        private void OnEnable()
        {
            //check if the object is well setup
            if (!destroyParticlesOnContact && !gatherMass)
            {
                Debug.LogWarning($"Particle Container component on object {gameObject.name} " +
                    $"will do nothing with these settings. Disabling!");
                enabled = false;
                return;
            }

            // The coroutine starts on every enable and is stopped in OnDisable, so only one runs
            // at a time.
            _endOfFrameActions = StartCoroutine(EndOfFrameActions());
        }

        /// <summary>
        /// Resets the value of mass to 0.
        /// </summary>
        public void ResetMass()
        {
            // The previous mass is kept so Update can still report the last step's total after the
            // reset.
            _previousMass = _mass;
            _mass = 0f;
            massHasChanged = true;
        }
        /// <summary>
        /// Changes the value of mass.
        /// </summary>
        public void ChangeMass(float massOffset)
        {
            // Mass changes are ignored while disabled.
            if (!enabled)
                return;
            _mass += massOffset;
            massHasChanged = true;
        }
        
        /// <summary>
        /// Sets the mass value regardless of the current content in the mass.
        /// Use ChangeMass for incremental approaches in this
        /// </summary>
        public void SetMass(float mass)
        {
            if (!resetMassEveryFixedUpdate)
            {
                _mass = mass;
                massHasChanged = true;
            }
            else
                Debug.LogWarning("Do not use This method if you are calculating the mass inside a trigger every frame");
        }

        /// <summary>
        /// Necessary methods done at the end of the frame. 
        /// </summary>
        private System.Collections.IEnumerator EndOfFrameActions()
        {
            while (true)
            {
                // Runs once after each fixed update. Logging happens before the reset, so the
                // logged value is the step's total.
                yield return new WaitForFixedUpdate();

                if(debugMass && gatherMass && _previousMass != _mass)
                    Debug.Log(_mass);

                if (gatherMass)
                {
                    if (resetMassEveryFixedUpdate)
                        ResetMass();
                }                
            }//while
        }//method

        private void Update()
        {
            if (massHasChanged)
            {
                // After a reset the current mass is 0, so the maximum reports the previous step.
                // With a previous mass of 2.5 and a current mass of 0, listeners get 2.5.
                OnMassVariation(Mathf.Max(_previousMass, _mass));
                massHasChanged = false;
            }
        }

        private void OnDisable()
        {
            if (_endOfFrameActions != null)
            {
                StopCoroutine(_endOfFrameActions);
                _endOfFrameActions = null;
            }
        }

    }//class
}
