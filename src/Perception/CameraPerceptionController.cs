using System;
using UnityEngine;

namespace Perception
{
    /// <summary>
    /// Each frame looks straight up from the camera for a collider within the ceiling height and
    /// tells when that changes.
    /// </summary>
    public class CameraPerceptionController : MonoBehaviour, ICameraPerceptionController
    {
        [SerializeField] private float _ceilingHeight = 50f;

        private bool _underCeiling;

        public event Action<bool> OnCeilingChanged;

        private void Update()
        {
            bool underCeiling = Physics.Raycast(transform.position, Vector3.up, _ceilingHeight, Physics.DefaultRaycastLayers);
            if (underCeiling == _underCeiling)
                return;

            _underCeiling = underCeiling;
            OnCeilingChanged?.Invoke(underCeiling);
        }
    }
}
