// Stand-in for the Obi particle physics engine's terrain shape tracker (not served by any
// registry): the copy of a terrain's heights that particles collide with, taken at the first
// contact query and renewed by UpdateHeightData.
using UnityEngine;

namespace Obi
{
    public class ObiTerrainShapeTracker
    {
        readonly TerrainCollider _collider;
        TerrainData _heights;

        public ObiTerrainShapeTracker(TerrainCollider collider)
        {
            _collider = collider;
        }

        public void UpdateHeightData()
        {
            _heights = _collider.terrainData == null ? null : Object.Instantiate(_collider.terrainData);
        }

        internal bool HeightAt(Vector3 position, out float height)
        {
            height = 0;
            if (_heights == null)
                UpdateHeightData();
            if (_heights == null)
                return false;
            Vector3 local = position - _collider.transform.position;
            Vector3 size = _heights.size;
            if (local.x < 0 || local.z < 0 || local.x > size.x || local.z > size.z)
                return false;
            height = _heights.GetInterpolatedHeight(local.x / size.x, local.z / size.z) + _collider.transform.position.y;
            return true;
        }
    }
}
