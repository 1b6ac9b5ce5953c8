using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public partial class CustomTerrainWrapper
    {
        /// <summary>
        /// Heights set at Awake: X and Z are sample indices, Y a height in world units.
        /// </summary>
        public List<Vector3> positionOverrides = new List<Vector3>();
    }
}
