using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

namespace TellaDor.Tests.VehicleDynamics
{
    /// <summary>
    /// Builds a vehicle as Unity loads one: an inactive object with its rigidbody, vehicle physics
    /// and Vehicle, given its parts, then activated and played for a frame.
    /// </summary>
    public static class VehicleScene
    {
        public static T Create<T>() where T : VehicleBase
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.AddComponent<Rigidbody>();
            T physics = go.AddComponent<T>();
            go.AddComponent<Vehicle>();
            return physics;
        }

        public static Vehicle Load(VehicleBase physics, bool engineWorking = true)
        {
            SetEngine(physics, engineWorking);
            physics.gameObject.SetActive(true);
            EngineLoop.RunFrame();
            return physics.GetComponent<Vehicle>();
        }

        public static void SetEngine(VehicleBase physics, bool working)
        {
            physics.data.Set(Channel.Vehicle, VehicleData.EngineWorking, working ? 1 : 0);
        }

        public static Transform Child(Component parent, Quaternion localRotation)
        {
            var go = new GameObject("Joint");
            go.transform.SetParent(parent.transform);
            go.transform.localRotation = localRotation;
            return go.transform;
        }
    }
}
