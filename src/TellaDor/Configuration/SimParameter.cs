using System.Collections.Generic;

namespace TellaDor.Configuration
{
    /// <summary>
    /// A parameter of the simulator and the values an exercise may give it.
    /// </summary>
    public class SimParameter
    {
        public List<ExerciseParamValue> Values { get; } = new List<ExerciseParamValue>();
    }
}
