/*
 * Placement tool for mass transit poles, depots and the cables strung between them. SetToDef
 * switches among the three definitions, records the current and original placement type, and
 * refreshes newBuildInfo. A build press validates the spot and fills newBuildInfo in PreBuild. A
 * client then blocks further builds until BuildFromNetworkData answers; otherwise
 * BuildObjectWithCables places the pole or depot and, if a chain start exists, a cable from
 * startCableConn to it. The built object becomes the next chain start, PostBuild caches that chain
 * and starts fresh build info, and OnCancel or OnReset drop the cable state.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MassTransitBuilder : ProceduralBuilder
{
	public TransitCableDefinition cableDef;

	public TransitPoleDefinition poleDef;

	public TransitDepotDefinition depotDef;

	/// <summary>
	/// Placement captured by PreBuild; lastPos becomes cachedChainMachinePos when a chain
	/// continues.
	/// </summary>
	public Vector3Int lastPos;

	public Vector3Int lastDim;

	public Vector3 lastBottomCenter;

	public int lastRotation;

	/// <summary>
	/// Pole height from 0 to NUM_POLE_VARIATIONS - 1, copied into newBuildInfo.overrideHeight and
	/// written to each new pole by InitPoleInstance.
	/// </summary>
	public int curPoleHeight;

	/// <summary>
	/// Entries that point at a hologram are removed when CleanupInstance releases it.
	/// </summary>
	public readonly Dictionary<int, StreamedHologramData> hologramsByType;

	public TransitDepotDefinition currentDepotType;

	/// <summary>
	/// What is being placed now. originalPlacementType is what OnReset returns to, and it changes
	/// only when SetToDef runs with asOriginal true.
	/// </summary>
	public MachineTypeEnum currentPlacementType;

	public MachineTypeEnum originalPlacementType;

	/// <summary>
	/// Data for the next build, either sent to the host or built locally; it is replaced with a
	/// fresh object after each build and on reset.
	/// </summary>
	public MassTransitBuildInfo newBuildInfo;

	/// <summary>
	/// Chain state cached by PostBuild while startCableConn is still valid; hasCachedChain also
	/// stops OnShow from overwriting originalPlacementType.
	/// </summary>
	public Vector3Int cachedChainMachinePos;

	public Vector3Int cachedChainMachineAttachVoxel;

	public Vector3 cachedChainWireEndpoint;

	public bool hasCachedChain;

	/// <summary>
	/// End of the current chain; while it is valid, the next pole or depot gets a cable from it.
	/// </summary>
	public CableEndPoint startCableConn;

	public CableEndPoint highlightedCableConn;

	/// <summary>
	/// Preview of the cable being strung, refreshed each update and abandoned by CancelCable.
	/// </summary>
	public MonorailHologramData prevRailHologram;

	public MachineInstanceRef<TransitCableInstance> grabbedCable;

	/// <summary>
	/// Cells removed from the special coordinates; while it has any, useSpecialCoords is true.
	/// </summary>
	public readonly HashSet<Vector3Int> highlightedObjBase;

	public bool hasInit;

	public const int NUM_POLE_VARIATIONS = 3;

	/// <summary>
	/// Set on a client after a build is sent; CheckBuildIsValid fails until BuildFromNetworkData
	/// clears it.
	/// </summary>
	public bool waitingForHost;

	public override bool useSpecialCoords
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return highlightedObjBase.Count > 0;
		}
	}

	public override bool canRotate
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Rotation is offered for poles and depots but not for cables.
			return currentPlacementType != MachineTypeEnum.TransitCable;
		}
	}

	public override int currentNumUnits
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// In cable mode the count comes from the build info's Quantity, at least 1;
			// HasCableInInventory checks against it.
			return currentPlacementType == MachineTypeEnum.TransitCable && newBuildInfo != null ? Mathf.Max(1, newBuildInfo.Quantity) : base.currentNumUnits;
		}
	}

	public override bool hasVariations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return currentPlacementType == MachineTypeEnum.TransitPole;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow()
	{
		hasInit = true;
		// While a chain is cached, asOriginal is false, so the original placement type survives
		// reopening the tool.
		SetToDef(curBuilderInfo, !hasCachedChain);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CleanupInstance(ref StreamedHologramData oldHolo)
	{
		base.CleanupInstance(ref oldHolo);
		if (oldHolo == null)
		{
			return;
		}
		// Keys are collected first because a Dictionary cannot be modified while it is being
		// enumerated; every key mapping to the old hologram is then removed.
		List<int> toRemove = new List<int>();
		foreach (KeyValuePair<int, StreamedHologramData> pair in hologramsByType)
		{
			if (pair.Value == oldHolo)
			{
				toRemove.Add(pair.Key);
			}
		}
		for (int i = 0; i < toRemove.Count; i++)
		{
			hologramsByType.Remove(toRemove[i]);
		}
		// Clears the caller's reference as well.
		oldHolo = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CreateNewInstance(BuilderInfo newType)
	{
		base.CreateNewInstance(newType);
		SetToDef(newType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetToDef(BuilderInfo curDef, bool asOriginal = true)
	{
		curBuilderInfo = curDef;
		// A definition that is none of the three types still becomes curBuilderInfo, but leaves
		// the placement type and the stored definitions unchanged.
		if (curDef is TransitCableDefinition newCableDef)
		{
			cableDef = newCableDef;
			currentPlacementType = MachineTypeEnum.TransitCable;
		}
		else if (curDef is TransitPoleDefinition newPoleDef)
		{
			poleDef = newPoleDef;
			currentPlacementType = MachineTypeEnum.TransitPole;
		}
		else if (curDef is TransitDepotDefinition newDepotDef)
		{
			depotDef = newDepotDef;
			currentDepotType = newDepotDef;
			currentPlacementType = MachineTypeEnum.TransitDepot;
		}
		if (asOriginal)
		{
			originalPlacementType = currentPlacementType;
		}
		if (newBuildInfo == null)
		{
			newBuildInfo = new MassTransitBuildInfo();
		}
		newBuildInfo.machineDef = curDef as IMachineDefinition;
		// machineId is 0 when the definition is not an IMachineDefinition.
		newBuildInfo.machineId = newBuildInfo.machineDef != null ? newBuildInfo.machineDef.MACHINE_ID : 0;
		newBuildInfo.variationIndex = currentVariationIndex;
		newBuildInfo.overrideHeight = curPoleHeight;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
		CancelCable();
		highlightedObjBase.Clear();
		hasCachedChain = false;
		waitingForHost = false;
		newBuildInfo = new MassTransitBuildInfo();
		RevertToOriginalDef();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		// PreBuild fills newBuildInfo from the current placement before it is wrapped for the
		// network.
		PreBuild();
		return new MassTransitBuildAction { info = newBuildInfo };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		// Cleared before the type check, so any reply, even one that builds nothing, unblocks the
		// builder.
		waitingForHost = false;
		return buildInfo is MassTransitBuildInfo massTransitBuildInfo && BuildObjectWithCables(massTransitBuildInfo, forceBuild);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void WaitForHostResponse()
	{
		waitingForHost = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceDefaultBuilder.UpdateInstanceFunc<TransitPoleInstance> InitPoleInstance(MassTransitBuildInfo buildInfo)
	{
		// The returned callback captures buildInfo and writes its height into a new pole instance;
		// the depot version below writes the variation index instead.
		return (ref TransitPoleInstance inst) => inst.myHeight = buildInfo.overrideHeight;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceDefaultBuilder.UpdateInstanceFunc<TransitDepotInstance> InitDepotInstance(MassTransitBuildInfo buildInfo)
	{
		return (ref TransitDepotInstance inst) => inst.commonInfo.variationIndex = buildInfo.variationIndex;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceRef<TransitCableInstance> BuildCableHelper(TransitCableDefinition machineDef, CableEndPoint startPt, CableEndPoint endPt, uint machineId)
	{
		// A null definition or an invalid endpoint returns INVALID_REFERENCE and builds nothing.
		if (machineDef == null || !startPt.IsValid() || !endPt.IsValid())
		{
			return MachineInstanceRef<TransitCableInstance>.INVALID_REFERENCE;
		}
		TransitCableInstance inst = new TransitCableInstance();
		machineDef.InitInstance(ref inst);
		inst.endPoints = new CableEndPoint[] { startPt, endPt };
		inst.isFrontAttachedA = startPt.isFrontConnection;
		inst.isFrontAttachedB = endPt.isFrontConnection;
		inst.ResetAttachPointsFromCurrentEndPoints();
		inst.RecalculateDistance();
		// The cable is anchored at attachPointA with zero size, after the attach points are reset
		// from the endpoints.
		inst.gridInfo.InitWithSizeAndGridMin(Vector3Int.zero, inst.attachPointA);
		// The instance is added through the definition lookup keyed by machineId, and then OnBuild
		// runs with default save data.
		MachineInstanceRef<TransitCableInstance> instRef = MachineManager.instance.machineDefinitionRefLookup[machineId].AddInstance(inst);
		machineDef.OnBuild(instRef, saveData: default);
		return instRef;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetCableConnectionFromId(ref CableEndPoint lastConn, uint instanceId, bool isFrontConnection)
	{
		// An unknown id clears the endpoint instead of leaving an old target.
		if (MachineManager.instance.GetGenericRefFromId(instanceId, out GenericMachineInstanceRef foundRef))
		{
			lastConn.TrySet(in foundRef, isFrontConnection);
		}
		else
		{
			lastConn.Clear();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateCableDirection(ref bool isFront, in TransitPoleInstance poleRef)
	{
		// Which stored cable counts as front or back depends on isFrontSameAsUpstream.
		bool frontTaken = poleRef.isFrontSameAsUpstream ? poleRef.upstreamCable.IsValid() : poleRef.downstreamCable.IsValid();
		bool backTaken = poleRef.isFrontSameAsUpstream ? poleRef.downstreamCable.IsValid() : poleRef.upstreamCable.IsValid();
		// Keeps the requested side if it is free, otherwise flips isFront to the free side;
		// returns false only when both sides are taken. For example, with isFrontSameAsUpstream
		// true, an upstream cable, no downstream cable and isFront true, isFront becomes false and
		// the result is true.
		if (isFront ? !frontTaken : !backTaken)
		{
			return true;
		}
		if (isFront ? !backTaken : !frontTaken)
		{
			isFront = !isFront;
			return true;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool BuildObjectWithCables(MassTransitBuildInfo buildInfo, bool forceBuild)
	{
		ref GridInfo gridInfo = ref buildInfo.gridInfo;
		Vector3Int gridMin = new Vector3Int(gridInfo.xMin, gridInfo.yMin, gridInfo.zMin);
		GenericMachineInstanceRef built;
		// Only poles and depots are built here; any other definition, including a cable, returns
		// false.
		if (buildInfo.machineDef is TransitPoleDefinition buildPoleDef)
		{
			built = MachineInstanceDefaultBuilder.BuildHelper(buildPoleDef, gridInfo.rotationIndex, gridMin, buildInfo.machineId, InitPoleInstance(buildInfo), forceBuild, variationIndex: buildInfo.variationIndex).AsGeneric();
		}
		else if (buildInfo.machineDef is TransitDepotDefinition buildDepotDef)
		{
			built = MachineInstanceDefaultBuilder.BuildHelper(buildDepotDef, gridInfo.rotationIndex, gridMin, buildInfo.machineId, InitDepotInstance(buildInfo), forceBuild, variationIndex: buildInfo.variationIndex).AsGeneric();
		}
		else
		{
			return false;
		}
		// A failed build leaves startCableConn as it was.
		if (!built.IsValid())
		{
			return false;
		}
		CableEndPoint newConn = default;
		newConn.TrySet(in built);
		// A cable is strung only when PreBuild saw a chain start, the player has a cable, and the
		// start is still valid. One cable is removed from the inventory only if it was built.
		if (buildInfo.useCableChain && HasCableInInventory() && startCableConn.IsValid())
		{
			MachineInstanceRef<TransitCableInstance> cable = BuildCableHelper(cableDef, startCableConn, newConn, cableDef.MACHINE_ID);
			if (cable.IsValid())
			{
				Player.instance.inventory.TryRemoveResources(cableDef, 1);
				if (buildInfo.cableIds == null)
				{
					buildInfo.cableIds = new List<uint>();
				}
				// The ids of built cables are recorded on the build info.
				buildInfo.cableIds.Add(cable.instanceId);
			}
		}
		// The new object always becomes the next chain start.
		startCableConn = newConn;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasPoleInInventory()
	{
		return poleDef != null && Player.instance.inventory.HasResources(poleDef, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasCableInInventory()
	{
		// Cable mode needs currentNumUnits cables; pole and depot modes need one for the chain
		// link.
		return cableDef != null && Player.instance.inventory.HasResources(cableDef, currentPlacementType == MachineTypeEnum.TransitCable ? currentNumUnits : 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasDepotInInventory()
	{
		return currentDepotType != null && Player.instance.inventory.HasResources(currentDepotType, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
		// Returns true on every exit where nothing was built or sent, and false once the build is
		// sent to the host or completed.
		if (waitingForHost || !CheckBuildIsValid(ref curGridPlacement))
		{
			return true;
		}
		// Captures the chain start's instance id before BuildObjectWithCables replaces
		// startCableConn.
		uint nextCable = PreBuild();
		// A client only sends the request; the inventory is not touched here.
		if (MachineManager.isClient)
		{
			WaitForHostResponse();
			return false;
		}
		if (!BuildObjectWithCables(newBuildInfo, forceBuild: false))
		{
			return true;
		}
		// The placed item is taken from the player only after a successful build.
		Player.instance.inventory.TryRemoveResources(curBuilderInfo, 1);
		PostBuild(nextCable);
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void FilterSpecialCoords(HashSet<Vector3Int> specialCoords, in Vector3Int objDimensions)
	{
		// Highlighted base cells are excluded from the special coordinates.
		specialCoords.ExceptWith(highlightedObjBase);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnCancel()
	{
		// Returns false, leaving state alone, when no cable is in progress or grabbed.
		if (!startCableConn.IsValid() && !grabbedCable.IsValid())
		{
			return false;
		}
		CancelCable();
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSwapVariationPress()
	{
		ChangeVariant(1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetVariationIndex(int variationIndex)
	{
		base.SetVariationIndex(variationIndex);
		// Clamps to 0..2, so 5 gives height 2; newBuildInfo.variationIndex still receives the
		// value passed in.
		curPoleHeight = Mathf.Clamp(variationIndex, 0, NUM_POLE_VARIATIONS - 1);
		if (newBuildInfo != null)
		{
			newBuildInfo.variationIndex = variationIndex;
			newBuildInfo.overrideHeight = curPoleHeight;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CancelCable()
	{
		startCableConn.Clear();
		highlightedCableConn.Clear();
		grabbedCable = MachineInstanceRef<TransitCableInstance>.INVALID_REFERENCE;
		hasCachedChain = false;
		// The preview hologram is abandoned and dropped, so OnUpdateCable stops refreshing it.
		if (prevRailHologram != null)
		{
			prevRailHologram.AbandonHologramPreview();
			prevRailHologram = null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public uint PreBuild()
	{
		newBuildInfo.SetPlacement(curGridPlacement);
		newBuildInfo.overrideHeight = curPoleHeight;
		// useCableChain and the start point are fixed here, so BuildObjectWithCables chains only
		// if a start existed at this moment.
		newBuildInfo.useCableChain = startCableConn.IsValid();
		newBuildInfo.cableStartPoint = startCableConn.GetAttachPoint();
		newBuildInfo.nextCableChainPoint = cachedChainMachineAttachVoxel;
		lastPos = curGridPlacement.gridMin;
		lastDim = curGridPlacement.size;
		lastRotation = curGridPlacement.rotationIndex;
		return startCableConn.GetSelectedInstanceId();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild(uint nextCable, bool forceNoChain = false)
	{
		recentlyBuilt = true;
		// After a successful build, startCableConn points at the new object, so the chain
		// continues unless forceNoChain is set.
		hasCachedChain = !forceNoChain && startCableConn.IsValid();
		if (hasCachedChain)
		{
			cachedChainMachinePos = lastPos;
			cachedChainMachineAttachVoxel = startCableConn.GetAttachPoint();
			cachedChainWireEndpoint = startCableConn.GetCablePt();
		}
		else
		{
			startCableConn.Clear();
		}
		// A fresh build info is made, and SetToDef refills it without changing
		// originalPlacementType.
		newBuildInfo = new MassTransitBuildInfo();
		SetToDef(curBuilderInfo, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RevertToOriginalDef()
	{
		// Nothing changes if the matching definition was never set.
		switch (originalPlacementType)
		{
			case MachineTypeEnum.TransitCable:
				if (cableDef != null) SetToDef(cableDef);
				break;
			case MachineTypeEnum.TransitPole:
				if (poleDef != null) SetToDef(poleDef);
				break;
			case MachineTypeEnum.TransitDepot:
				if (depotDef != null) SetToDef(depotDef);
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
		// The box is scaled to the placement size in cells before the grid info is initialized
		// from its coordinates.
		dimensionsBox.localScale = new Vector3(curGridPlacement.size.x, curGridPlacement.size.y, curGridPlacement.size.z);
		curGridPlacement.InitGridInfoWithCoords(initMatrices: true, ignoreVoxels: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
		switch (currentPlacementType)
		{
			case MachineTypeEnum.TransitCable:
				OnUpdateCable();
				break;
			case MachineTypeEnum.TransitDepot:
				OnUpdateDepot();
				break;
			case MachineTypeEnum.TransitPole:
				OnUpdatePole();
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdateCable()
	{
		// The preview runs only while a chain start and a rail hologram both exist. The current
		// placement position is passed as both the end and its control point, and the last
		// argument reflects whether enough cable is held.
		if (!startCableConn.IsValid() || prevRailHologram == null)
		{
			return;
		}
		Vector3 startPt = startCableConn.GetCablePt();
		Vector3 endPt = curGridPlacement.worldGridPosition;
		prevRailHologram.RefreshWires(startPt, startCableConn.GetControlPoint(), endPt, endPt, HasCableInInventory());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdateDepot()
	{
		// The hologram shows whether a depot is held and the spot is buildable.
		bool canBuild = HasDepotInInventory() && CheckBuildIsValid(ref curGridPlacement);
		if (myHolo != null)
		{
			UpdatePlaceableInstanceVisibility(canBuild, curBuilderInfo, ref myHolo);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnUpdatePole()
	{
		bool canBuild = HasPoleInInventory() && CheckBuildIsValid(ref curGridPlacement);
		if (myHolo != null)
		{
			UpdatePlaceableInstanceVisibility(canBuild, curBuilderInfo, ref myHolo);
		}
		// Poles also refresh the cable preview from the chain start.
		OnUpdateCable();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
		// Fails while a host reply is pending, before the resource and world grid checks.
		return !waitingForHost && HasSufficientResources() && WorldGrid.inst.CheckCanBuild(ref gridInfo, isTesting: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MassTransitBuilder()
	{
		// The readonly collections are created here; grabbedCable starts invalid so OnCancel sees
		// no grabbed cable.
		hologramsByType = new Dictionary<int, StreamedHologramData>();
		highlightedObjBase = new HashSet<Vector3Int>();
		grabbedCable = MachineInstanceRef<TransitCableInstance>.INVALID_REFERENCE;
	}
}
