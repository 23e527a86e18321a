/*
 * Finds the biome definition whose box contains a voxel position.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class BiomeManager
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static BiomeDefinition GetBiomeData(Vector3Int pos)
	{
		foreach (Biome biome in VoxelSurveyor.instance.preloadedLevelData.biomes)
		{
			if (biome == null)
			{
				continue;
			}
			// Positions are truncated toward zero and boxes are half-open, so a biome at x 10 with
			// size 64 covers 10 to 73. The first match wins, and with no match the result is
			// biomes[0].
			int x = (int)biome.transform.position.x;
			int y = (int)biome.transform.position.y;
			int z = (int)biome.transform.position.z;
			if (pos.x >= x && pos.x < x + biome.terrainSize && pos.y >= y && pos.y < y + biome.terrainHeight && pos.z >= z && pos.z < z + biome.terrainSize)
			{
				return biome.biome;
			}
		}
		return VoxelandManager.instance.biomes[0];
	}
}
