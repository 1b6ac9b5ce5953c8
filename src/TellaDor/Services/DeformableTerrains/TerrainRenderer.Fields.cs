/*
 * Adds a stored terrain size and vertex list to TerrainRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public partial class TerrainRenderer
    {
        private Vector3 _terrainSize;
        private List<Vector3> _vertices;
    }
}
