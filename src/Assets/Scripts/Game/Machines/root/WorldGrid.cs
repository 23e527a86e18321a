using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WorldGrid {
	private static WorldGrid _inst;

	public static WorldGrid inst => _inst ??= new WorldGrid();

	public readonly Dictionary<Vector3Int, (uint machineId, int instanceNum)> occupiedCells = new Dictionary<Vector3Int, (uint machineId, int instanceNum)>();
	public readonly List<object> pendingBlockedMatricesUpdates = new List<object>();
	public readonly List<Action> pendingBlockedMatricesCustomUpdates = new List<Action>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 WorldGridPosToUnityWorldPos(Vector3Int gridPos) {
		return gridPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckCanBuild(ref GridInfo gridInfo, bool isTesting, bool ignoreVoxels = false) {
		for (int x = gridInfo.xMin; x <= gridInfo.xMax; x++) {
			for (int y = gridInfo.yMin; y <= gridInfo.yMax; y++) {
				for (int z = gridInfo.zMin; z <= gridInfo.zMax; z++) {
					if (occupiedCells.ContainsKey(new Vector3Int(x, y, z))) {
						return false;
					}
				}
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetCollidersInGrid(ref GridInfo gridInfo, uint machineId = 0, int instanceNum = -1) {
		for (int x = gridInfo.xMin; x <= gridInfo.xMax; x++) {
			for (int y = gridInfo.yMin; y <= gridInfo.yMax; y++) {
				for (int z = gridInfo.zMin; z <= gridInfo.zMax; z++) {
					occupiedCells[new Vector3Int(x, y, z)] = (machineId, instanceNum);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddToPendingBlockedMatricesUpdateList<T>(MachineInstanceRef<T> instRef) where T : struct, IMachineInstance<T> {
		pendingBlockedMatricesUpdates.Add(instRef);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddToPendingBlockedMatricesUpdateListWithCustomFunc<T>(MachineInstanceRef<T> instRef, Action<MachineInstanceRef<T>> func) where T : struct, IMachineInstance<T> {
		pendingBlockedMatricesCustomUpdates.Add(() => func(instRef));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSurfaceInfo(Vector3Int coord, out GameSurface surface) {
		surface = new GameSurface { type = SurfaceType.None, coord = coord };
		for (int y = coord.y; y >= 0; y--) {
			Vector3Int cell = new Vector3Int(coord.x, y, coord.z);
			if (occupiedCells.ContainsKey(cell)) {
				surface.type = SurfaceType.Structure;
				surface.coord = cell;
				return;
			}
			if (VoxelManager.instance.HasAnyVoxelNominal(cell)) {
				surface.type = SurfaceType.Terrain;
				surface.coord = cell;
				return;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSurfaceInfo(Vector3 pos, out GameSurface surface) {
		GetSurfaceInfo(Vector3Int.FloorToInt(pos), out surface);
	}
}
