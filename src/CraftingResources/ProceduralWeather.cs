/*
 * Reads crack health from the first biome's material list, using only the one-based material
 * index: index 1 reads entry 0.
 */
using UnityEngine;

public class ProceduralWeather
{
    public static class VoxelPlantEffects
    {
        public static int GetVoxelIntegrity(int materialIndex, string voxelGuid, Vector3Int coord)
        {
            return VoxelandManager.instance.biomes[0].materials[materialIndex - 1].crackHealth;
        }
    }
}
