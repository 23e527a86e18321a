/*
 * Takes a snapshot of the voxel manager's chunk data and later puts it back, with one restore per
 * snapshot.
 */
using System;
using System.Runtime.CompilerServices;

public static class FragmentDistribution
{
	public static VoxelManager.ChunkData[] savedTerrain;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CopyTerrainForRewards()
	{
		VoxelManager.ChunkData[] chunks = VoxelManager.instance.chunkData;
		// Each chunk becomes a new ChunkData with a cloned voxels array, so later terrain edits do
		// not reach the snapshot; only voxels is carried over, and null chunk data stores a null
		// snapshot.
		savedTerrain = chunks == null ? null : Array.ConvertAll(chunks, c => new VoxelManager.ChunkData { voxels = (byte[])c.voxels?.Clone() });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RestoreTerrainFromRewards()
	{
		if (savedTerrain == null)
		{
			return;
		}
		VoxelManager.instance.chunkData = savedTerrain;
		// Clearing the field after restoring makes a second restore do nothing, and VoxelManager
		// is left holding the only reference to the snapshot arrays.
		savedTerrain = null;
	}
}
