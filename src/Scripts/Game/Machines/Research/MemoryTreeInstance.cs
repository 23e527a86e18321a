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
		[MethodImpl(MethodImplOptions.NoInlining)] get => commonInfo.efficiency;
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
	}

	public bool treeMeshDataInitialized;
	public bool treeMeshGenerated;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
		pendingCores = new PendingCore[myDef.maxCores];
		pendingCoreCount = 0;
		coreBuildTimer = 0f;
		canBuild = true;
		corePlaces = new Vector3Int[myDef.maxCores];
		affectedChunks = new HashSet<int>();
		lastFound = 0;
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
		treeMeshGenerated = treeMeshDataInitialized;
	}
}
