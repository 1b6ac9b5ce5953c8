using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The context the exercise was launched with.
    /// </summary>
    public interface IContextService
    {
        /// <summary>
        /// The exercise parameters by name, as the launcher gave them.
        /// </summary>
        Dictionary<string, string> OriginalExerciseParameteres { get; }
    }
}
