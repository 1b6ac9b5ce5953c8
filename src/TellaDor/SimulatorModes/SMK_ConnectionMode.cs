/*
 * The ways the simulator can be connected, as ISimulatorModes reports them.
 */
namespace TellaDor.SimulatorModes
{
    public enum SMK_ConnectionMode
    {
        Standalone,
        Orchestrator
    }
}
