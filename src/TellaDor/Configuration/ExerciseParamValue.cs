namespace TellaDor.Configuration
{
    /// <summary>
    /// One value a parameter may take. For a scenario, DebugEnvironment tells which environment it
    /// runs with (0 the full one, any other value the debug one; null leaves the scene's choice).
    /// </summary>
    public class ExerciseParamValue
    {
        public string Value { get; set; }

        public int? DebugEnvironment { get; set; }
    }
}
