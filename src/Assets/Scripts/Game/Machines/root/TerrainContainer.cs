/*
 * Thin wrapper over a VoxelManager that digs out every voxel in an inclusive integer box.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TerrainContainer {
	public VoxelManager voxelManager;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemoveTerrain(Vector3Int min, Vector3Int max) {
		// Bounds are inclusive on every axis; if min is greater than max on any axis, nothing is
		// dug.
		for (int x = min.x; x <= max.x; x++) {
			for (int y = min.y; y <= max.y; y++) {
				for (int z = min.z; z <= max.z; z++) {
					voxelManager.Dig(new Vector3Int(x, y, z), null, null, null);
				}
			}
		}
	}
}
