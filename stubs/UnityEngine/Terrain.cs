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
    }
}
