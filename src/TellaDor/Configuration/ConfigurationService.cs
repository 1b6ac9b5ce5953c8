namespace TellaDor.Configuration
{
    /// <summary>
    /// Holds the simulator's parameter table that the launcher fills before the scene loads.
    /// </summary>
    public class ConfigurationService : IConfiguration
    {
        public SimParametersDB OriginalSimParametersDB { get; } = new SimParametersDB();
    }
}
