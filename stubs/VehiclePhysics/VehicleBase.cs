// Stand-in for the vehicle physics asset's VehicleBase (not served by any registry): the data bus,
// the internal objects the scene gives the vehicle, its speed and its rigidbody. No simulation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        public VehicleDataBus data = new VehicleDataBus();
        public List<object> internalObjects = new List<object>();
        public float speed;

        public Rigidbody cachedRigidbody { get; private set; }

        void Awake()
        {
            cachedRigidbody = GetComponent<Rigidbody>();
        }

        public object GetInternalObject(Type type)
        {
            return internalObjects.Find(type.IsInstanceOfType);
        }
    }
}
