using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Holds the exercise parameters the launcher sets before the scene loads.
    /// </summary>
    public class ContextService : IContextService
    {
        public Dictionary<string, string> OriginalExerciseParameteres { get; } = new Dictionary<string, string>();
    }
}
