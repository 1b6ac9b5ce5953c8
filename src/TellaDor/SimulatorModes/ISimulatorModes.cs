namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// How the simulator is connected, as the launcher started it.
    /// </summary>
    public interface ISimulatorModes
    {
        SMK_ConnectionMode PlainConnectionMode { get; }
    }
}
