/*
 * Lazily created singleton that wraps the current VoxelManager in a TerrainContainer on request.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BuildingTerrainSystem {
	private static BuildingTerrainSystem _instance;

	public static BuildingTerrainSystem instance {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => _instance ??= new BuildingTerrainSystem();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetTerrainContainer(Vector3 worldGridPosition, out TerrainContainer container, bool checkNeighbors = false, bool checkYAxisContainers = false) {
		VoxelManager voxelManager = VoxelManager.instance;
		// A new container is built on every call, and the two check flags do not affect it. When
		// VoxelManager.instance is null, container is null and the method returns false.
		container = voxelManager != null ? new TerrainContainer { voxelManager = voxelManager } : null;
		return container != null;
	}
}
