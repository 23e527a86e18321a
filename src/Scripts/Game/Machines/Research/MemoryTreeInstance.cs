/*
 * Runtime state of one memory tree machine: pending research cores, a build timer and status
 * flags. SimUpdate counts time only while canBuild is set, raising needCheckBuildStatus each time
 * coreBuildInterval elapses; the flag is not cleared here. ReplaceCores merges incoming cores into
 * the pending array, keyed by grid place. Slot 0 of inventory 0 holds the input core, which
 * MemoryTreeMachineList reads on each update.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public partial struct MemoryTreeInstance : IMachineInstance<MemoryTreeInstance, MemoryTreeDefinition>
{
	public GridInfo      gridInfo;
	public PowerInfo     powerInfo;
	public CommonMachineInfo commonInfo;

	public MemoryTreeDefinition _myDef;

	/// <summary>
	/// Can be longer than the part in use; only the first pendingCoreCount entries are live.
	/// </summary>
	public PendingCore[] pendingCores;
	public int           pendingCoreCount;
	public float         coreBuildTimer;
	public bool          canBuild;
	public Vector3Int[]  corePlaces;
	public HashSet<int>  affectedChunks;
	public int           lastFound;
	public bool          needCheckBuildStatus;

	public MemoryTreeDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => _myDef;
		[MethodImpl(MethodImplOptions.NoInlining)] set => _myDef = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref CommonMachineInfo GetCommonInfoRef(ref MemoryTreeInstance inst) { return ref inst.commonInfo; }
	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref GridInfo          GetGridInfoRef(ref MemoryTreeInstance inst) { return ref inst.gridInfo;   }
	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref PowerInfo         GetPowerInfoRef(ref MemoryTreeInstance inst) { return ref inst.powerInfo;  }

	[MethodImpl(MethodImplOptions.NoInlining)] public GridInfo GetMyGridInfo() { return gridInfo; }
	[MethodImpl(MethodImplOptions.NoInlining)] public void SetMyGridInfo(GridInfo newGridInfo) { gridInfo = newGridInfo; }

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => commonInfo.curEfficiency;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in MemoryTreeInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		pendingCores = src.pendingCores;
		pendingCoreCount = src.pendingCoreCount;
		coreBuildTimer = src.coreBuildTimer;
		canBuild = src.canBuild;
		corePlaces = src.corePlaces;
		affectedChunks = src.affectedChunks;
		lastFound = src.lastFound;
		needCheckBuildStatus = src.needCheckBuildStatus;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref MemoryTreeInstance me)
	{
		return me.GetAllResourcesOnDeconstruct();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref MemoryTreeInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		return me.ValidateAddResources(resId, inventoryIndex, out slotNum, validationType);
	}

	public FunctionContainerForMachineInstance<MemoryTreeInstance> funcStruct
	{
		// Calls the definition's CreateResourceContainerImplementation on each read instead of
		// reading a stored container.
		[MethodImpl(MethodImplOptions.NoInlining)] get => _myDef.CreateResourceContainerImplementation();
	}

	public int numInventories
	{
		// Counts the real inventories array and gives 0 when none exists, so loops over
		// inventories do nothing before setup.
		[MethodImpl(MethodImplOptions.NoInlining)] get => commonInfo.inventories == null ? 0 : commonInfo.inventories.Length;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		commonInfo.SetGameObjReference(obj);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetInputInventory()
	{
		// There is no bounds check, so the inventories array must exist and hold at least one
		// inventory.
		return ref commonInfo.inventories[0];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// With canBuild false the timer freezes at its current value rather than resetting.
		if (!canBuild)
		{
			return;
		}
		coreBuildTimer += dt;
		if (coreBuildTimer >= _myDef.coreBuildInterval)
		{
			// Reset to 0, not reduced by the interval, so overshoot is dropped. With an interval
			// of 5 and ticks of 2, the timer reaches 6 on the third tick and restarts, so the flag
			// rises every 6 seconds.
			coreBuildTimer = 0f;
			needCheckBuildStatus = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		List<ResourceStack> stacks = new List<ResourceStack>();
		for (int i = 0; i < numInventories; i++)
		{
			// Collects the top resources across all slots of each inventory; with no array the
			// result is empty.
			stacks.AddRange(commonInfo.inventories[i].GetTopResources(commonInfo.inventories[i].numSlots));
		}
		return stacks;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		slotNum = -1;
		// Bounds are checked before indexing, so a bad index fails without throwing, and slotNum
		// stays -1 on any failure. On success, slotNum is whatever GetFirstSlotWithResource
		// reports.
		if (inventoryIndex < 0 || inventoryIndex >= numInventories || !commonInfo.inventories[inventoryIndex].CanAddResources(resId))
		{
			return false;
		}
		slotNum = commonInfo.inventories[inventoryIndex].GetFirstSlotWithResource(resId, out _);
		return true;
	}

	public enum ErrorState
	{
		None,
		Full,
		Unpowered
	}

	[Serializable]
	public struct PendingCore
	{
		public Vector3Int place;
		public uint machineId;
		public uint memoryTreeId;
		public int coreType;
		public ResearchCoreDefinition.CoreType type;
		public CorePlacementState placementState;
		public int containedMachineInfoId;
	}

	public enum CorePlacementState
	{
		None,
		Queued,
		Built
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReplaceCores(PendingCore[] cores)
	{
		// Incoming cores overwrite a live pending core at the same place, or are appended, keeping
		// order. Pending [A at p1, B at p2] plus incoming [C at p2, D at p3] gives [A, C, D] with
		// a count of 3. Two incoming cores at one place leave the later one.
		List<PendingCore> merged = new List<PendingCore>();
		if (pendingCores != null)
		{
			for (int i = 0; i < pendingCoreCount && i < pendingCores.Length; i++)
			{
				merged.Add(pendingCores[i]);
			}
		}
		foreach (PendingCore core in cores)
		{
			int index = merged.FindIndex(pending => pending.place == core.place);
			if (index >= 0)
			{
				merged[index] = core;
			}
			else
			{
				merged.Add(core);
			}
		}
		// Capacity never drops below the old array length, so an array sized to maxCores by Init
		// keeps that size; it grows only when the merged list is longer.
		int capacity = pendingCores == null ? merged.Count : Math.Max(pendingCores.Length, merged.Count);
		PendingCore[] result = new PendingCore[capacity];
		merged.CopyTo(result);
		pendingCores = result;
		pendingCoreCount = merged.Count;
	}

	public bool treeMeshDataInitialized;
	public bool treeMeshGenerated;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
		// Arrays are sized from myDef.maxCores, so _myDef must be set before Init.
		pendingCores = new PendingCore[myDef.maxCores];
		pendingCoreCount = 0;
		coreBuildTimer = 0f;
		canBuild = true;
		corePlaces = new Vector3Int[myDef.maxCores];
		affectedChunks = new HashSet<int>();
		lastFound = 0;
		// Starts true, so the first status check happens without waiting a full interval.
		needCheckBuildStatus = true;
		treeMeshDataInitialized = false;
		treeMeshGenerated = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FunctionContainerForMachineInstance<MemoryTreeInstance> CreateResourceContainerImplementationStatic()
	{
		return new FunctionContainerForMachineInstance<MemoryTreeInstance>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateTreeMeshData()
	{
		treeMeshDataInitialized = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateTree(PendingCore[] cores, float dt)
	{
		// treeMeshGenerated becomes true only after UpdateTreeMeshData has run.
		treeMeshGenerated = treeMeshDataInitialized;
	}
}
