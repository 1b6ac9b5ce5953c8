/*
 * Read-only view of the floating dump flag; Dumper implements it with a public setter.
 */
namespace VehicleDynamics
{
	public interface IDumper : IComponent
	{
		bool FloatingDump { get; }
	}
}
