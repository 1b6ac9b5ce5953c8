namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// Holds the connection mode the launcher sets before the scene loads.
    /// </summary>
    public class SimulatorModesService : ISimulatorModes
    {
        public SMK_ConnectionMode PlainConnectionMode { get; set; }
    }
}
