/*
 * At Start, finds one Manager with FindObjectOfType and registers with it every active
 * DeformableTerrain and TerrainModifier present in the scene at that moment; objects added later
 * are not registered here.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class FakeService : MonoBehaviour
    {
        void Start()
        {
            var manager = FindObjectOfType<Manager>();
            foreach (DeformableTerrain terrain in FindObjectsOfType<DeformableTerrain>())
            {
                manager.RegisterTerrain(terrain);
            }
            foreach (TerrainModifier terrainModifier in FindObjectsOfType<TerrainModifier>())
            {
                manager.RegisterTerrainModifier(terrainModifier);
            }
        }
    }
}
