/*
 * Vehicle component that switches a dryer and reports whether the grills are drying.
 */
namespace VehicleDynamics
{
	public interface IGrillDryControl : IComponent
	{
		bool GrillsAreDrying();
		void SetDryer(bool dryerEnabled);
	}
}
