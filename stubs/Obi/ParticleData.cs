// Stand-in for the Obi particle physics engine's ParticleData flags (not served by any registry).
using System;

namespace Obi
{
    [Flags]
    public enum ParticleData
    {
        NONE = 0,
        ACTIVE_STATUS = 1 << 0,
        POSITIONS = 1 << 1,
        ORIENTATIONS = 1 << 2,
        VELOCITIES = 1 << 3,
        INV_MASSES = 1 << 4,
        PRINCIPAL_RADII = 1 << 5,
        ALL = ~0
    }
}
