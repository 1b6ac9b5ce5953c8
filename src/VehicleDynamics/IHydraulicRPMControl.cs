/*
 * Vehicle component for mode, accelerator, breakdown behaviour and idling; Vehicle adds one to
 * each VPHydraulicTrackedVehicleController.
 */
namespace VehicleDynamics
{
	public interface IHydraulicRPMControl : IComponent
	{
		bool IsIdling { get; }

		void SetMode(HydraulicRPMControl.Mode newMode);
		void SetAccelerator(float value);
		void SetBreakdownBehaviour(bool enable);
		void UpdateIdlingMode(bool IdlingMode);
	}
}
