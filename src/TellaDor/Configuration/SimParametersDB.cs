using System.Collections.Generic;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The simulator's parameter table: each parameter by its id.
    /// </summary>
    public class SimParametersDB
    {
        public Dictionary<string, SimParameter> Parameters { get; } = new Dictionary<string, SimParameter>();

        public SimParameter GetParamByID(string id)
        {
            return Parameters[id];
        }
    }
}
