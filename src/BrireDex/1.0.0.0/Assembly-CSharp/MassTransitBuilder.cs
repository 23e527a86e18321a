using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MassTransitBuilder : ProceduralBuilder
{
	public TransitCableDefinition cableDef;

	public TransitPoleDefinition poleDef;

	public TransitDepotDefinition depotDef;

	public Vector3Int lastPos;

	public Vector3Int lastDim;

	public Vector3 lastBottomCenter;

	public int lastRotation;

	public int curPoleHeight;

	public readonly Dictionary<int, StreamedHologramData> hologramsByType;

	public TransitDepotDefinition currentDepotType;

	public MachineTypeEnum currentPlacementType;

	public MachineTypeEnum originalPlacementType;

	public MassTransitBuildInfo newBuildInfo;

	public Vector3Int cachedChainMachinePos;

	public Vector3Int cachedChainMachineAttachVoxel;

	public Vector3 cachedChainWireEndpoint;

	public bool hasCachedChain;

	public CableEndPoint startCableConn;

	public CableEndPoint highlightedCableConn;

	public MonorailHologramData prevRailHologram;

	public MachineInstanceRef<TransitCableInstance> grabbedCable;

	public readonly HashSet<Vector3Int> highlightedObjBase;

	public bool hasInit;

	public const int NUM_POLE_VARIATIONS = 3;

	public bool waitingForHost;

	public override bool useSpecialCoords
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	public override bool canRotate
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	public override int currentNumUnits
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	public override bool hasVariations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CleanupInstance(ref StreamedHologramData oldHolo)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CreateNewInstance(BuilderInfo newType)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetToDef(BuilderInfo curDef, bool asOriginal = true)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void WaitForHostResponse()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceDefaultBuilder.UpdateInstanceFunc<TransitPoleInstance> InitPoleInstance(MassTransitBuildInfo buildInfo)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceDefaultBuilder.UpdateInstanceFunc<TransitDepotInstance> InitDepotInstance(MassTransitBuildInfo buildInfo)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceRef<TransitCableInstance> BuildCableHelper(TransitCableDefinition machineDef, CableEndPoint startPt, CableEndPoint endPt, uint machineId)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCableConnectionFromId(ref CableEndPoint lastConn, uint instanceId, bool isFrontConnection)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateCableDirection(ref bool isFront, in TransitPoleInstance poleRef)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool BuildObjectWithCables(MassTransitBuildInfo buildInfo, bool forceBuild)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasPoleInInventory()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasCableInInventory()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasDepotInInventory()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FilterSpecialCoords(HashSet<Vector3Int> specialCoords, in Vector3Int objDimensions)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnCancel()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSwapVariationPress()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetVariationIndex(int variationIndex)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CancelCable()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public uint PreBuild()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild(uint nextCable, bool forceNoChain = false)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RevertToOriginalDef()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdateCable()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdateDepot()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdatePole()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MassTransitBuilder()
	{
		throw null;
	}
}
