/*
 * All of a vehicle's parts end up in one list built in Awake: first those made in code, each only
 * when the VehicleBase shows the matching controller or part, then every IComponent found under
 * this object. Each part then gets the vehicle and its physics, and the vehicle service is told
 * last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics.Specialized;
using Zenject;

namespace VehicleDynamics
{
	/// <summary>
	/// The start of a vehicle: creates its components from what its VehicleBase carries, picks up
	/// those that are MonoBehaviours on it, hands each the vehicle and runs the per-frame ones.
	/// </summary>
	public class Vehicle : MonoBehaviour
	{
		public VehiclePhysics.VehicleBase VehicleBase { get; private set; }

		public Dynamics Dynamics { get; private set; }

		[Inject] IVehicleService _vehicleService;

		readonly List<IComponent> _components = new List<IComponent>();
		RigidFrameHaulerBrakes _brakes;
		SafetySpeedLimiter _speedLimiter;

		/// <summary>
		/// Matches by type, so the first component added wins when several share a type; gives null
		/// when none matches, which is also the case before Awake.
		/// </summary>
		public T GetInteriorComponent<T>()
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInVehicle<T>()
		{
			return GetInteriorComponent<T>();
		}

		void Awake()
		{
			// Searches inactive children too; a Vehicle requires a VehicleBase below it, since the
			// next line dereferences it.
			VehicleBase = GetComponentInChildren<VehiclePhysics.VehicleBase>(true);
			Dynamics = new Dynamics(VehicleBase.GetComponent<Rigidbody>(), VehicleBase.transform);

			// Add drops a null result, so a factory that finds nothing adds nothing.
			Add(new Engine());
			Add(Stabilizers.CreateIfVehicleHasStabilizers(this));
			Add(WheelLoader.CreateIfWheelLoader(this));
			Add(InclinometerController.CreateIfPickup(this));
			Add(TransferController.CreateIfPickup(this));
			if (VehicleBase.GetComponent<ExcavatorLoaderControl>() != null)
				Add(new ExcavatorLoader());
			if (VehicleBase is VPTrackedVehicleController)
				Add(new Tracks());
			if (VehicleBase is VPHydraulicTrackedVehicleController)
			{
				Add(new HydraulicTracks());
				Add(new HydraulicRPMControl());
			}
			if (VehicleBase is VPDieselElectricController)
			{
				// The one Dumper is both listed and handed to the speed limiter, so both share a
				// single FloatingDump value.
				var dumper = new Dumper();
				Add(dumper);
				// Kept in fields as well because Update drives them every frame; they stay null on
				// other vehicles.
				Add(_brakes = new RigidFrameHaulerBrakes());
				Add(_speedLimiter = new SafetySpeedLimiter(dumper));
			}
			if (VehicleBase.GetInternalObject(typeof(VehiclePhysics.Retarder)) != null)
				Add(new Retarder());
			if (GetComponentInChildren<ManeuverController>(true) != null)
				Add(new Kickstand());
			// Scene components come after the built ones, so for a shared type
			// GetInteriorComponent returns the built one.
			_components.AddRange(GetComponentsInChildren<IComponent>(true));

			// Runs after every part is listed, so a SetVehicle call can already look up the
			// others.
			foreach (IComponent component in _components)
			{
				(component as IVehicleReliant)?.SetVehicle(this);
				(component as IVehiclePhysicsReliant)?.SetVehiclePhysics(VehicleBase);
			}

			// Last, so the service's subscribers see a fully wired vehicle; skipped when nothing
			// was injected.
			_vehicleService?.SetVehicleReady(this);
		}

		void Update()
		{
			_brakes?.Update();
			_speedLimiter?.Update();
		}

		void Add(IComponent component)
		{
			if (component != null)
				_components.Add(component);
		}
	}
}
