using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Heights of a terrain grid, indexed [x, z] and normalised to 0..1 of the maximum height,
    /// with its measures and collider.
    /// </summary>
    public interface TerrainWrapper
    {
        Bounds GetBounds();
        Bounds GetMaximumBounds();
        int GetWidthResolution();
        int GetHeightResolution();
        float GetSampleSizeX();
        float GetSampleSizeZ();
        float GetMaxHeight();
        void UpdateCollider(float offset);
        void UpdateLODandVegetation();
        float[,] GetHeightsCopy();
        float GetHeight(int x, int z);
        void SetHeight(int x, int z, float height);
        void Reset();
    }
}
