/*
 * Picks the tracked vehicle's fastIdleRpm from a power mode, a breakdown flag and an automatic
 * idling state, and passes throttle on to the physics data bus. SetVehiclePhysics must run first
 * to cache the controller and its EnergyProvider. Every state change goes through OnModeChanged,
 * where idling outranks breakdown and breakdown outranks the mode.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class HydraulicRPMControl : IHydraulicRPMControl, IVehiclePhysicsReliant, IInternalObjectReliant
	{
		public enum Mode
		{
			ECO,
			POWER,
			HIGH_POWER
		}

		public bool IsIdling { get; private set; }

		Mode currentMode = Mode.POWER;
		bool breakdown = false;
		float timeToIdling = 0f;
		VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController VPvehicle;
		VehiclePhysics.EnergyProvider energyProvider;

		public void SetMode(Mode newMode)
		{
			if (Utils.IsEngineWorking(VPvehicle) == false)
				return;

			var oldMode = currentMode;
			currentMode = newMode;

			if (oldMode != currentMode)
				OnModeChanged();
		}

		public void SetAccelerator(float value)
		{
			VPvehicle.data.Set(Channel.Input, InputData.Throttle, Utils.Float2ODBII(value, 10000f));
		}

		public void SetBreakdownBehaviour(bool enable)
		{
			breakdown = enable;
			OnModeChanged();
		}

		public void UpdateIdlingMode(bool IdlingMode)
		{
			// Meant to be called every frame. While delivered energy is at or below 0.1 and idling
			// is allowed, unscaled time adds up, and after more than 3 s idling starts. Any energy
			// demand, or idling being disallowed, resets the timer and ends idling at once.
			if (energyProvider.sensorDeliveredEnergy <= .1f & IdlingMode)
			{
				timeToIdling += Time.unscaledDeltaTime;
			}
			else
			{
				timeToIdling = 0;
				if (IsIdling)
				{
					IsIdling = false;
					OnModeChanged();
				}
			}

			if (timeToIdling > 3 && !IsIdling)
			{
				IsIdling = true;
				OnModeChanged();
			}
		}

		void OnModeChanged()
		{
			if (IsIdling)
				VPvehicle.fastIdleRpm = 1400;
			else if (breakdown)
				VPvehicle.fastIdleRpm = 1600;
			else
			{
				switch (currentMode)
				{
					default: return;
					case Mode.ECO: VPvehicle.fastIdleRpm = 1600; break;
					case Mode.POWER: VPvehicle.fastIdleRpm = 1900; break;
					case Mode.HIGH_POWER: VPvehicle.fastIdleRpm = 1950; break;
				}
			}
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			VPvehicle = (VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController) vehiclebase;
			GetInternalObject();
		}

		public void GetInternalObject()
		{
			energyProvider = VPvehicle.GetInternalObject(typeof(VehiclePhysics.EnergyProvider)) as VehiclePhysics.EnergyProvider;
		}
	}
}
