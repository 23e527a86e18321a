/*
 * Lazily created singleton that records which grid cells machines occupy and answers placement,
 * surface and lookup queries against that record. occupiedCells maps each cell to a machine id and
 * an instance number: SetCollidersInGrid fills it, while CheckCanBuild, GetSurfaceInfo and
 * GetSurroundingMachinesByDefType read it. Grid and Unity world positions are identical here, so
 * the derived cell size is 1. Further dictionaries index GPU instancer prefabs by layer, areas by
 * id and by space, and machines by object id. Two lists queue deferred blocked-matrix updates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GPUInstancer;
using UnityEngine;

public class WorldGrid {
	private static WorldGrid _inst;

	public static WorldGrid inst => _inst ??= new WorldGrid();

	/// <summary>
	/// Key is a grid cell. The value holds a machine id and an instance number, where -1 is the
	/// default that SetCollidersInGrid writes when no instance is given.
	/// </summary>
	public readonly Dictionary<Vector3Int, (uint machineId, int instanceNum)> occupiedCells = new Dictionary<Vector3Int, (uint machineId, int instanceNum)>();
	/// <summary>
	/// Queued instance refs stored as objects, in the order they were added.
	/// </summary>
	public readonly List<object> pendingBlockedMatricesUpdates = new List<object>();
	/// <summary>
	/// Closures that each call a caller-supplied function with the ref captured when it was queued.
	/// </summary>
	public readonly List<Action> pendingBlockedMatricesCustomUpdates = new List<Action>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 WorldGridPosToUnityWorldPos(Vector3Int gridPos) {
		// Identity mapping: grid coordinates are used directly as world coordinates.
		return gridPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckCanBuild(ref GridInfo gridInfo, bool isTesting, bool ignoreVoxels = false) {
		// Bounds are inclusive, and the method returns false at the first occupied cell. isTesting
		// and ignoreVoxels do not change the result, and voxels are not checked here.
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
					// Overwrites any earlier owner of the cell. Cells marked with the default
					// arguments still block CheckCanBuild, which only checks that the key exists.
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
		// The lambda captures this instRef, so func later runs with the ref passed in now.
		pendingBlockedMatricesCustomUpdates.Add(() => func(instRef));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSurfaceInfo(Vector3Int coord, out GameSurface surface) {
		// Starts as None at the queried cell and keeps those values if nothing is found down to y
		// 0.
		surface = new GameSurface { type = SurfaceType.None, coord = coord };
		// Walks straight down to y 0 inclusive; a start below 0 skips the loop entirely.
		for (int y = coord.y; y >= 0; y--) {
			Vector3Int cell = new Vector3Int(coord.x, y, coord.z);
			// Occupied cells are tested before voxels, so a machine sitting in a terrain cell
			// reports Structure.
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

	/// <summary>
	/// Order is up, down, forward, back, right, left; the DIR_ index constants below rely on up
	/// being 0 and down being 1.
	/// </summary>
	public static readonly Vector3Int[] gridDirections = { Vector3Int.up, Vector3Int.down, Vector3Int.forward, new Vector3Int(0, 0, -1), Vector3Int.right, Vector3Int.left };
	/// <summary>
	/// Forward vector for each quarter-turn index, going clockwise seen from above: 0 forward, 1
	/// right, 2 back, 3 left, matching the 90-degree steps in VectorUtils.
	/// </summary>
	public static readonly Vector3[] forwardForRotation = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
	public const int DIR_UP_ADJACENT_INDEX = 0;
	public const int DIR_DOWN_ADJACENT_INDEX = 1;
	public const int DIR_DOWN_FROM_UP_ADJACENT_INDEX = 1;
	/// <summary>
	/// Bit mask for the up direction; index 0 gives mask 1.
	/// </summary>
	public static readonly int DIR_UP_ADJACENT_MASK = 1 << DIR_UP_ADJACENT_INDEX;

	public readonly Dictionary<int, Dictionary<uint, GPUInstancerPrefab>> layerPrefabsById = new Dictionary<int, Dictionary<uint, GPUInstancerPrefab>>();
	public readonly Dictionary<uint, Area> areasById = new Dictionary<uint, Area>();
	public readonly Dictionary<Vector3Int, List<Area>> areasBySpace = new Dictionary<Vector3Int, List<Area>>();
	public readonly Dictionary<int, GenericMachineInstanceRef> machinesByObjectId = new Dictionary<int, GenericMachineInstanceRef>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3 PosFromGridVec(int dirIndex, float scale) {
		// Index 1 with scale 2 gives (0,-2,0); an index outside 0..5 throws.
		return (Vector3)gridDirections[dirIndex] * scale;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetById(int layer, uint id, out GPUInstancerPrefab prefab) {
		prefab = null;
		// Two-level lookup, first by layer and then by id; prefab stays null if either level
		// misses.
		return layerPrefabsById.TryGetValue(layer, out var prefabs) && prefabs.TryGetValue(id, out prefab);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetGenericMachineMatchingObject(int objectInstanceId, out GenericMachineInstanceRef instanceRef) {
		return machinesByObjectId.TryGetValue(objectInstanceId, out instanceRef);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetAreaByUniqueId(uint uniqueId, out CurvedEdge edge) {
		// An area found under the id that is not a CurvedEdge yields null and false.
		edge = areasById.TryGetValue(uniqueId, out Area area) ? area as CurvedEdge : null;
		return edge != null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetAreaFromGridSpace(GridSpace space, Priority first, Priority second, out Area area) {
		area = null;
		// A null space, or a coordinate with no area list, returns false with area null.
		if (space == null || !areasBySpace.TryGetValue(space.coord, out List<Area> areas)) {
			return false;
		}
		// Any area with the first priority wins over all others; only if none has it does the
		// second priority apply. Within each priority, the earliest entry in the list wins.
		area = areas.Find(a => a.priority == first) ?? areas.Find(a => a.priority == second);
		return area != null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridSpace FindClosestSpaceAtPos(Vector3 pos) {
		// Rounds each axis to the nearest integer to pick the cell.
		return new GridSpace(Vector3Int.RoundToInt(pos));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<GenericMachineInstanceRef> GetSurroundingMachinesByDefType<T, V>(GridSpace space, MachineDefinition<T, V> def, int radius) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
		List<GenericMachineInstanceRef> found = new List<GenericMachineInstanceRef>();
		// Delegates to the ref overload with a fresh list.
		GetSurroundingMachinesByDefType(space, def, radius, ref found);
		return found;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSurroundingMachinesByDefType<T, V>(GridSpace space, MachineDefinition<T, V> def, int radius, ref List<GenericMachineInstanceRef> found) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
		// Deduplicates by instance number, so a machine spanning many cells of the cube is added
		// only once.
		HashSet<int> seen = new HashSet<int>();
		for (int x = -radius; x <= radius; x++) {
			for (int y = -radius; y <= radius; y++) {
				for (int z = -radius; z <= radius; z++) {
					// Scans a (2r+1)^3 cube around space.coord, so radius 1 checks 27 cells. A
					// cell matches only if its machine id equals def.MACHINE_ID, which skips cells
					// holding the default instance -1.
					if (occupiedCells.TryGetValue(space.coord + new Vector3Int(x, y, z), out var cell) && cell.machineId == def.MACHINE_ID && cell.instanceNum >= 0 && seen.Add(cell.instanceNum)) {
						// found is appended to and never cleared, while seen is local, so repeated
						// calls on one list can add the same machine twice.
						found.Add(new MachineInstanceRef<T>(def.GetInstance(cell.instanceNum)).AsGeneric());
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSurfaceInfo(Vector3 pos, out GameSurface surface) {
		// Floors each axis, so -0.2 maps to cell -1.
		GetSurfaceInfo(Vector3Int.FloorToInt(pos), out surface);
	}

	public BuildRequest.BuildError BuildMachineAtPositionInternal(BuildRequest request, out GenericMachineInstanceRef instRef) {
		instRef = request.machineDef.BuildGenericHelper(request.rotation, request.space.coord, (uint)request.machineDef.uniqueId, request.forceBuild);
		// Any invalid ref from the build helper is reported as Blocked, with no finer reason.
		return instRef.IsValid() ? BuildRequest.BuildError.None : BuildRequest.BuildError.Blocked;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GenericMachineInstanceRef GetMachineInstanceRefAt(Vector3Int coord) {
		// Linear scan over every slot of every machine list, using each machine's bounds and not
		// occupiedCells; the cost grows with the machine count.
		foreach (IMachineList list in MachineManager.instance.typeBasedLists) {
			if (list == null) {
				continue;
			}
			for (int i = 0; i < list.GetCurrentArrayCount(); i++) {
				if (!list.IsValidIndex(i)) {
					continue;
				}
				ref GridInfo gridInfo = ref list.GetGridInfo(i);
				// Inclusive box test against the machine's min and max grid corners; the first
				// match in list order is returned.
				if (coord.x >= gridInfo.gridMin.x && coord.x <= gridInfo.gridMax.x && coord.y >= gridInfo.gridMin.y && coord.y <= gridInfo.gridMax.y && coord.z >= gridInfo.gridMin.z && coord.z <= gridInfo.gridMax.z) {
					ref CommonMachineInfo commonInfo = ref list.GetCommonInfo(i);
					return new GenericMachineInstanceRef(i, commonInfo.typeIndex, commonInfo.instanceId);
				}
			}
		}
		// If no machine covers the cell, the result carries INVALID_ID and type NONE.
		return new GenericMachineInstanceRef(GenericMachineInstanceRef.INVALID_ID, MachineTypeEnum.NONE, 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetGridCellSizeForGridDimension() {
		// With the identity mapping this is (1,1,1) minus (0,0,0) on x, which is 1.
		return (WorldGridPosToUnityWorldPos(Vector3Int.one) - WorldGridPosToUnityWorldPos(Vector3Int.zero)).x;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckRegionSphere(in Vector3Int pos, int rotation, GridInfo gridInfo, Vector3Int offset, float radius) {
		// Re-bases the footprint at pos plus offset, keeping its size, then applies the requested
		// number of clockwise quarter-turns.
		gridInfo.InitWithSizeAndGridMin(gridInfo.size, pos + offset);
		for (int i = 0; i < rotation; ++i) {
			gridInfo.RotateCoordinatesDiscreteCW();
		}
		// A radius of 0 or less turns off the size limit; otherwise a footprint whose outer radius
		// exceeds it fails before any cell is checked.
		if (radius > 0f && gridInfo.outerRadius > radius) {
			return false;
		}
		// Passes isTesting as true, which CheckCanBuild does not act on.
		return CheckCanBuild(ref gridInfo, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float CheckMaxLocalPitch(Vector3Int gridPos, Vector3 size) {
		// Depth is at least 1, so the division below is never by zero; a size.z of 0.4 rounds to 0
		// and becomes 1.
		int depth = Mathf.Max(1, Mathf.RoundToInt(size.z));
		GetSurfaceInfo(gridPos, out GameSurface back);
		GetSurfaceInfo(gridPos + new Vector3Int(0, 0, depth), out GameSurface front);
		// Slope in degrees between the surface heights at the two ends: a rise of 1 over depth 1
		// gives 45. An end with no surface found uses its starting y.
		return Mathf.Atan2(front.coord.y - back.coord.y, depth) * Mathf.Rad2Deg;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float CheckMaxLocalRoll(Vector3Int gridPos, Vector3 size) {
		// Same method as pitch, but measured along x; a width of 2 with the right side 2 higher
		// gives 45 degrees.
		int width = Mathf.Max(1, Mathf.RoundToInt(size.x));
		GetSurfaceInfo(gridPos, out GameSurface left);
		GetSurfaceInfo(gridPos + new Vector3Int(width, 0, 0), out GameSurface right);
		return Mathf.Atan2(right.coord.y - left.coord.y, width) * Mathf.Rad2Deg;
	}
}
