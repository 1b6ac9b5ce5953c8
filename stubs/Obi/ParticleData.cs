// Stand-in for the Obi particle physics engine's ParticleData flags (not served by any registry).
using System;

namespace Obi
{
    [Flags]
    public enum ParticleData
    {
        POSITIONS = 1 << 1
    }
}
