// Stand-in for the Unity engine's Terrain (not served by any registry); it draws nothing.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
        public bool drawHeightmap { get; set; } = true;

        public void ApplyDelayedHeightmapModification()
        {
            terrainData?.RecalculateBounds();
        }

        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return terrainData.GetInterpolatedHeight(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }
    }
}
