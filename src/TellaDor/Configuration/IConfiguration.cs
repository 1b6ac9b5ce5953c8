namespace TellaDor.Configuration
{
    /// <summary>
    /// The simulator's configuration as the launcher gave it.
    /// </summary>
    public interface IConfiguration
    {
        SimParametersDB OriginalSimParametersDB { get; }
    }
}
