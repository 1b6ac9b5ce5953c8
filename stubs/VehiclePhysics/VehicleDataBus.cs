// Stand-in for the vehicle physics asset's data bus (not served by any registry): ints by channel
// and index, 0 until written.
using System.Collections.Generic;

namespace VehiclePhysics
{
    public class VehicleDataBus
    {
        readonly Dictionary<(int, int), int> _values = new Dictionary<(int, int), int>();

        public void Set(int channel, int index, int value)
        {
            _values[(channel, index)] = value;
        }

        public int Get(int channel, int index)
        {
            _values.TryGetValue((channel, index), out int value);
            return value;
        }
    }
}
