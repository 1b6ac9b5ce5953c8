/*
 * Adds a stored terrain position to the ParticleMerger partial class.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public partial class ParticleMerger
    {
        private Vector3 _terrainPosition;
    }
}
