/*
 * Simulation power-grid state. Power-carrying machines become conduits in a slot array with a
 * queue of free indices. CombinePowerNetworkGroups groups them into PowerNetwork objects by flood
 * fill across face-adjacent grid cells and shared high-voltage networks. UpdatePowerNetworks then
 * balances each network's supply, demand and accumulators and writes the result to every member.
 * ResolvePowerRedundancyForTick runs a tick in that order: drop conduits whose machines fail
 * verification, register new ones, rebuild when flagged, then update. The static collections are
 * shared by every PowerState, continuous and predicted alike.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class PowerState {

	/// <summary>
	/// Indexed by network id; a null entry is a free slot whose id is in
	/// availablePowerNetworkSlots. hvNetworks pairs with its own slot list in the same way.
	/// </summary>
	public PowerNetwork[] powerNetworks = new PowerNetwork[0];
	public HighVoltageNetwork[] hvNetworks = new HighVoltageNetwork[0];
	public List<int> availablePowerNetworkSlots = new List<int>();
	public List<int> availableHighVoltageNetworkSlots = new List<int>();
	/// <summary>
	/// Indexed by conduit index. Free slots are queued in unusedPowerConduits, and conduitMappings
	/// maps each machine's instanceId to its slot.
	/// </summary>
	public PowerConduitNode[] allConduits = new PowerConduitNode[0];
	public Queue<int> unusedPowerConduits = new Queue<int>();
	public Dictionary<uint, int> conduitMappings = new Dictionary<uint, int>();
	public float powerOutputMultiplier;
	public float _lastAccumGain;
	public readonly HashSet<GenericMachineInstanceRef> recentlyAddedPowerStructures = new HashSet<GenericMachineInstanceRef>();
	public readonly HashSet<int> adjacentToRemovedConduits = new HashSet<int>();
	public static bool[] networkStates;
	public static bool[] networkChanged;
	public bool didAnyLosePower;
	public bool flagMachineLostPower;
	public bool isFirstUpdate;
	/// <summary>
	/// Starts true so the first tick builds networks. Conduit and high-voltage changes set it, and
	/// only the full rebuild in CombinePowerNetworkGroups clears it.
	/// </summary>
	public bool flagConduitsStateAsModified = true;
	public static readonly Queue<int> _pendingConduits = new Queue<int>();
	public static readonly HashSet<int> _tempConduits = new HashSet<int>();
	public static readonly HashSet<GenericMachineInstanceRef> _prevObjects = new HashSet<GenericMachineInstanceRef>();
	public static readonly HashSet<int> _clearedPowerConduits = new HashSet<int>();
	public static readonly HashSet<int> _cachedAssociatedNetworks = new HashSet<int>();
	public static readonly HashSet<int> _newConduits = new HashSet<int>();
	public static readonly HashSet<int> _conduitBatch = new HashSet<int>();
	public static readonly Queue<int> _toProcess = new Queue<int>();
	public static readonly HashSet<GenericMachineInstanceRef> _tempPoweredObjects = new HashSet<GenericMachineInstanceRef>();
	public static readonly HashSet<int> _networksToCheck = new HashSet<int>();
	public static readonly HashSet<int> _affectedNetworks = new HashSet<int>();
	public static readonly List<Vector3Int> _offsetSpots = new List<Vector3Int>();
	public static readonly HashSet<int> _finalSet = new HashSet<int>();
	public static readonly HashSet<int> _pendingDiagonalsToCheck = new HashSet<int>();
	public static readonly HashSet<int> _modifiedDiagonalConns = new HashSet<int>();
	/// <summary>
	/// Maps each grid cell to the conduit covering it. CombinePowerNetworkGroups fills it before
	/// any flood fill, and AddConduitChain reads it to find neighbours.
	/// </summary>
	public static readonly Dictionary<Vector3Int, int> _conduitCells = new Dictionary<Vector3Int, int>();

	/// <summary>
	/// Continuous simulation uses the live state; any other mode uses the prediction capture's
	/// predicted state.
	/// </summary>
	public static PowerState instance {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			if (StateType.Current == SimStateType.Continuous) {
				return ContinuousState.instance.powerState;
			} else {
				return PredictionCaptureManager.instance.predictedState.powerState;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyTo(ref PowerState destState) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdatePowerNetworks(float dt, bool isRefresh) {
		for (int n = 0; n < powerNetworks.Length; n++) {
			PowerNetwork pn = powerNetworks[n];
			if (pn == null) {
				continue;
			}

			float supply = 0f;
			float demand = 0f;
			float accumAvailable = 0f;
			float accumRoom = 0f;
			bool hasSource = false;
			pn.storedPower = 0f;
			pn.batteryCapacity = 0f;
			for (int i = 0; i < pn.conduits.Count; i++) {
				GenericMachineInstanceRef machineRef = allConduits[pn.conduits[i]].machineRef;
				ref PowerInfo powerInfo = ref machineRef.GetPowerInfo();
				demand += powerInfo.maxConsumptionKw;
				// Any generator, solar panel, water wheel or accumulator makes the network
				// sourced, even one that is supplying nothing now.
				hasSource |= machineRef.typeIndex is MachineTypeEnum.PowerGenerator or MachineTypeEnum.SolarPanel or MachineTypeEnum.WaterWheel or MachineTypeEnum.Accumulator;
				if (machineRef.typeIndex == MachineTypeEnum.Accumulator) {
					ref AccumulatorInstance accum = ref MachineManager.instance.Get<AccumulatorInstance>(machineRef);
					// Stored energy times 3600 over dt, capped by maxSupply. Example: stored 0.5,
					// dt 1 and maxSupply 100 give min(100, 1800) = 100; a full accumulator adds 0
					// room.
					accumAvailable += Mathf.Min(powerInfo.maxSupply, accum.storedEnergy * 3600f / dt);
					accumRoom += Mathf.Min(powerInfo.maxSupply, (accum.maxCapacity - accum.storedEnergy) * 3600f / dt);
					pn.storedPower += accum.storedEnergy;
					pn.batteryCapacity += accum.maxCapacity;
				} else {
					supply += powerInfo.maxSupply;
				}
			}

			// A surplus charges accumulators up to their combined room; a deficit draws on them up
			// to what they hold. Example: supply 50, demand 80 and accumAvailable 20 give
			// accumFlow -20, available 70 and satisfaction 0.875.
			float accumFlow = supply >= demand ? Mathf.Min(supply - demand, accumRoom) : -Mathf.Min(demand - supply, accumAvailable);
			float available = supply - Mathf.Min(accumFlow, 0f);
			// Without a source the result is 0. With zero demand it is 1 if anything is available,
			// otherwise 0.
			float satisfaction = !hasSource ? 0f : demand > 0f ? Mathf.Min(1f, available / demand) : available > 0f ? 1f : 0f;
			pn.outputPower = supply;

			for (int i = 0; i < pn.conduits.Count; i++) {
				GenericMachineInstanceRef machineRef = allConduits[pn.conduits[i]].machineRef;
				ref PowerInfo powerInfo = ref machineRef.GetPowerInfo();
				bool wasConnected = powerInfo.hasConnection;
				powerInfo.powerNetwork = pn.id;
				powerInfo.hasConnection = hasSource;
				powerInfo.powerSatisfaction = satisfaction;
				// Every member, producers included, gets the same fraction; curEfficiency is set
				// only on consumers.
				powerInfo.currentConsumptionKw = powerInfo.maxConsumptionKw * satisfaction;
				if (powerInfo.maxConsumptionKw > 0f) {
					machineRef.GetCommonInfo().curEfficiency = satisfaction;
				}

				if (machineRef.typeIndex == MachineTypeEnum.Accumulator) {
					ref AccumulatorInstance accum = ref MachineManager.instance.Get<AccumulatorInstance>(machineRef);
					// The share is this accumulator's limit over the network total, so shares sum
					// to 1. The division happens only when accumFlow is nonzero, which requires
					// that total to be above 0. Example: room limits 30 and 10 with accumFlow 20
					// give 15 and 5, each times dt/3600.
					float share = accumFlow > 0f ? Mathf.Min(powerInfo.maxSupply, (accum.maxCapacity - accum.storedEnergy) * 3600f / dt) / accumRoom
						: accumFlow < 0f ? Mathf.Min(powerInfo.maxSupply, accum.storedEnergy * 3600f / dt) / accumAvailable : 0f;
					accum.lastDelta = accumFlow * share * dt / 3600f;
				}

				// Only members whose connection flipped send a notification, passing themselves as
				// both arguments.
				if (wasConnected != hasSource) {
					UpdatePowerConduitConnectionsChange(machineRef, machineRef, hasSource);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TrackPowerStatusChanges() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int InitNewPowerConduit(GenericMachineInstanceRef machineRef) {
		if (unusedPowerConduits.Count == 0) {
			int oldLength = allConduits.Length;
			Array.Resize(ref allConduits, Math.Max(16, oldLength * 2));
			for (int i = oldLength; i < allConduits.Length; i++) {
				unusedPowerConduits.Enqueue(i);
			}
		}

		int conduit = unusedPowerConduits.Dequeue();
		allConduits[conduit] = new PowerConduitNode { machineRef = machineRef, powerNetwork = -1 };
		conduitMappings[machineRef.instanceId] = conduit;
		return conduit;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int LookupPowerConduit(in GenericMachineInstanceRef machineRef) {
		return conduitMappings.TryGetValue(machineRef.instanceId, out int conduit) ? conduit : -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidatePendingDiagonals(in int conduitIndex) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HelperFuncForDiagonalChecking(in PowerConduitNode c1, in PowerConduitNode c2, in int valToAdd) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CanTypeBePowerConduit(in MachineTypeEnum machineType) {
		switch (machineType) {
			case MachineTypeEnum.Assembler:
			case MachineTypeEnum.Drill:
			case MachineTypeEnum.Floor:
			case MachineTypeEnum.Inserter:
			case MachineTypeEnum.PowerGenerator:
			case MachineTypeEnum.ProductionTerminal:
			case MachineTypeEnum.SolarPanel:
			case MachineTypeEnum.Smelter:
			case MachineTypeEnum.TeleporterPad:
			case MachineTypeEnum.Thresher:
			case MachineTypeEnum.TransitPole:
			case MachineTypeEnum.WaterWheel:
			case MachineTypeEnum.Accumulator:
			case MachineTypeEnum.HighVoltageCable:
			case MachineTypeEnum.VoltageStepper:
			case MachineTypeEnum.Explosive:
			case MachineTypeEnum.MemoryTree:
			case MachineTypeEnum.Structure:
			case MachineTypeEnum.BlastSmelter:
				return true;
			default:
				return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsPowerConduit(in BuilderInfo bi) {
		if (bi is StructureDefinition structureDef) {
			return structureDef.isPowerConduit;
		}
		return bi is IMachineDefinition machineDef && CanTypeBePowerConduit(machineDef.GetInstanceType());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdatePowerConduitConnectionsChange(in GenericMachineInstanceRef conduitMachineRef, in GenericMachineInstanceRef obj, bool isConnecting) {
		if (conduitMachineRef.typeIndex == MachineTypeEnum.Floor) {
			MachineManager.instance.Get<FloorInstance>(conduitMachineRef).HandleConnectionChange(obj, isConnecting);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearPowerConduit(int powerConduitIndex) {
		conduitMappings.Remove(allConduits[powerConduitIndex].machineRef.instanceId);
		allConduits[powerConduitIndex] = new PowerConduitNode { machineRef = GenericMachineInstanceRef.INVALID_REFERENCE, powerNetwork = -1 };
		unusedPowerConduits.Enqueue(powerConduitIndex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleDeletingPowerConduitStructure(GenericMachineInstanceRef machineRef) {
		int conduit = LookupPowerConduit(machineRef);
		if (conduit < 0) {
			return;
		}

		ClearPowerConduit(conduit);
		for (int n = 0; n < hvNetworks.Length; n++) {
			if (hvNetworks[n] != null && hvNetworks[n].machines.Contains(machineRef)) {
				HandleBreakHvcConnection(machineRef, n);
			}
		}

		flagConduitsStateAsModified = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleRotatingPowerConduitStructure(in GenericMachineInstanceRef machineRef, in int newYawRot) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleRemovedPowerConduits() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleAddedPowerConduitStructures(HashSet<GenericMachineInstanceRef> newlyAddedPowerConduits) {
		foreach (GenericMachineInstanceRef machineRef in newlyAddedPowerConduits) {
			InitNewPowerConduit(machineRef);
			if (machineRef.typeIndex == MachineTypeEnum.HighVoltageCable) {
				HandleNewHvcConnection(ref MachineManager.instance.Get<HighVoltageCableInstance>(machineRef));
			}
		}

		newlyAddedPowerConduits.Clear();
		flagConduitsStateAsModified = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetForConduit(int startingConduitId, PowerNetwork pn) {
		for (int i = 0; i < pn.conduits.Count; i++) {
			allConduits[pn.conduits[i]].powerNetwork = -1;
		}

		pn.conduits.Clear();
		AddConduitChain(startingConduitId, pn);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddConduitChain(in int startingConduitId, PowerNetwork pn) {
		_toProcess.Clear();
		allConduits[startingConduitId].powerNetwork = pn.id;
		pn.conduits.Add(startingConduitId);
		_toProcess.Enqueue(startingConduitId);
		while (_toProcess.Count > 0) {
			GenericMachineInstanceRef machineRef = allConduits[_toProcess.Dequeue()].machineRef;
			foreach (HighVoltageNetwork hvNetwork in hvNetworks) {
				if (hvNetwork == null || !hvNetwork.machines.Contains(machineRef)) {
					continue;
				}

				foreach (GenericMachineInstanceRef linked in hvNetwork.machines) {
					int linkedConduit = LookupPowerConduit(linked);
					if (linkedConduit >= 0 && allConduits[linkedConduit].powerNetwork < 0) {
						allConduits[linkedConduit].powerNetwork = pn.id;
						pn.conduits.Add(linkedConduit);
						_toProcess.Enqueue(linkedConduit);
					}
				}
			}

			GridInfo gridInfo = machineRef.GetGridInfo();
			for (int x = gridInfo.gridMin.x - 1; x <= gridInfo.gridMax.x + 1; x++) {
				for (int y = gridInfo.gridMin.y - 1; y <= gridInfo.gridMax.y + 1; y++) {
					for (int z = gridInfo.gridMin.z - 1; z <= gridInfo.gridMax.z + 1; z++) {
						// Counts the axes on which the cell lies outside the box; exactly 1 keeps
						// face neighbours and skips the box itself, edges and corners. Example:
						// for box (0,0,0)-(1,0,0), cell (2,0,0) gives 1 and is checked, while
						// (2,1,0) gives 2 and is skipped.
						int outside = (x < gridInfo.gridMin.x || x > gridInfo.gridMax.x ? 1 : 0) + (y < gridInfo.gridMin.y || y > gridInfo.gridMax.y ? 1 : 0) + (z < gridInfo.gridMin.z || z > gridInfo.gridMax.z ? 1 : 0);
						if (outside != 1 || !_conduitCells.TryGetValue(new Vector3Int(x, y, z), out int next) || allConduits[next].powerNetwork >= 0) {
							continue;
						}

						allConduits[next].powerNetwork = pn.id;
						pn.conduits.Add(next);
						_toProcess.Enqueue(next);
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkPowerNetworkEmpty(int id) {
		powerNetworks[id] = null;
		availablePowerNetworkSlots.Add(id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PowerNetwork CreateNewPowerNetwork() {
		if (availablePowerNetworkSlots.Count == 0) {
			ExpandPowerNetwork();
		}

		int id = availablePowerNetworkSlots[availablePowerNetworkSlots.Count - 1];
		availablePowerNetworkSlots.RemoveAt(availablePowerNetworkSlots.Count - 1);
		PowerNetwork powerNetwork = new PowerNetwork { id = id };
		powerNetworks[id] = powerNetwork;
		return powerNetwork;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExpandPowerNetwork() {
		int oldLength = powerNetworks.Length;
		Array.Resize(ref powerNetworks, Math.Max(4, oldLength * 2));
		for (int i = powerNetworks.Length - 1; i >= oldLength; i--) {
			availablePowerNetworkSlots.Add(i);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CombinePowerNetworkGroups() {
		for (int i = powerNetworks.Length - 1; i >= 0; i--) {
			if (powerNetworks[i] != null) {
				MarkPowerNetworkEmpty(i);
			}
		}

		_conduitCells.Clear();
		foreach (int conduit in conduitMappings.Values) {
			allConduits[conduit].powerNetwork = -1;
			GridInfo gridInfo = allConduits[conduit].machineRef.GetGridInfo();
			for (int x = gridInfo.gridMin.x; x <= gridInfo.gridMax.x; x++) {
				for (int y = gridInfo.gridMin.y; y <= gridInfo.gridMax.y; y++) {
					for (int z = gridInfo.gridMin.z; z <= gridInfo.gridMax.z; z++) {
						_conduitCells[new Vector3Int(x, y, z)] = conduit;
					}
				}
			}
		}

		foreach (int conduit in conduitMappings.Values) {
			if (allConduits[conduit].powerNetwork < 0) {
				ResetForConduit(conduit, CreateNewPowerNetwork());
			}
		}

		PowerNetwork.networks.Clear();
		for (int i = 0; i < powerNetworks.Length; i++) {
			if (powerNetworks[i] != null) {
				PowerNetwork.networks.Add(powerNetworks[i]);
			}
		}

		flagConduitsStateAsModified = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkHighVoltageNetworkEmpty(int id) {
		hvNetworks[id] = null;
		availableHighVoltageNetworkSlots.Add(id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public HighVoltageNetwork CreateNewHighVoltageNetwork() {
		if (availableHighVoltageNetworkSlots.Count == 0) {
			ExpandHighVoltageNetwork();
		}

		int id = availableHighVoltageNetworkSlots[availableHighVoltageNetworkSlots.Count - 1];
		availableHighVoltageNetworkSlots.RemoveAt(availableHighVoltageNetworkSlots.Count - 1);
		HighVoltageNetwork highVoltageNetwork = new HighVoltageNetwork(id);
		hvNetworks[id] = highVoltageNetwork;
		return highVoltageNetwork;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExpandHighVoltageNetwork() {
		int oldLength = hvNetworks.Length;
		Array.Resize(ref hvNetworks, Math.Max(4, oldLength * 2));
		for (int i = hvNetworks.Length - 1; i >= oldLength; i--) {
			availableHighVoltageNetworkSlots.Add(i);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleNewHvcConnection(ref HighVoltageCableInstance cableInst) {
		HighVoltageNetwork highVoltageNetwork = CreateNewHighVoltageNetwork();
		highVoltageNetwork.machines.Add(cableInst.commonInfo.CreateGenericRef());
		if (_offsetSpots.Count == 0) {
			_offsetSpots.AddRange(new[] { Vector3Int.zero, Vector3Int.left, Vector3Int.right, Vector3Int.down, Vector3Int.up, -Vector3Int.forward, Vector3Int.forward });
		}

		foreach (Vector3Int portCoord in new[] { cableInst.startConn.portCoord, cableInst.endConn.portCoord }) {
			foreach (Vector3Int offset in _offsetSpots) {
				if (!MachineManager.instance.TryGetIndexAtLocation(portCoord + offset, out IMachineList list, out int index) || list.myType != MachineTypeEnum.VoltageStepper) {
					continue;
				}

				GenericMachineInstanceRef stepper = new GenericMachineInstanceRef(index, list.myType, list.GetInstanceIdAtIndex(index));
				for (int n = 0; n < hvNetworks.Length; n++) {
					if (hvNetworks[n] != null && n != highVoltageNetwork.id && hvNetworks[n].machines.Contains(stepper)) {
						highVoltageNetwork.machines.UnionWith(hvNetworks[n].machines);
						MarkHighVoltageNetworkEmpty(n);
					}
				}

				highVoltageNetwork.machines.Add(stepper);
			}
		}

		flagConduitsStateAsModified = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleBreakHvcConnection(GenericMachineInstanceRef machineRef, int prevNetwork) {
		// The old network is freed, then each remaining valid cable rebuilds its own network,
		// re-merging with others through shared steppers. A stepper returns only if a remaining
		// cable's port is next to it.
		HighVoltageNetwork highVoltageNetwork = hvNetworks[prevNetwork];
		MarkHighVoltageNetworkEmpty(prevNetwork);
		foreach (GenericMachineInstanceRef cable in highVoltageNetwork.machines) {
			if (cable.typeIndex == MachineTypeEnum.HighVoltageCable && cable != machineRef && MachineManager.instance.VerifyRef(cable)) {
				HandleNewHvcConnection(ref MachineManager.instance.Get<HighVoltageCableInstance>(cable));
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetParentPowerNetworkForHighVoltage(int hvNetwork) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetAccumulatorEnergyAvailableForHighVoltageNetwork(int hvNetwork) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool DrawAccumulatorPowerForHighVoltageNetwork(int hvNetwork, float energyUsed) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool DrawAccumulatorPower(float energyUsed, bool forcePowerSurge) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetCurrentAccumulatorEnergy() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetMaxAccumulatorCapacity() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetAccumulatorGainPerSecond() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResolvePowerRedundancyForTick(int tick) {
		_clearedPowerConduits.Clear();
		foreach (int conduit in conduitMappings.Values) {
			if (!MachineManager.instance.VerifyRef(allConduits[conduit].machineRef)) {
				_clearedPowerConduits.Add(conduit);
			}
		}

		foreach (int conduit in _clearedPowerConduits) {
			HandleDeletingPowerConduitStructure(allConduits[conduit].machineRef);
		}

		// Finds valid machines of conduit-capable types that have no slot yet; structures count
		// only if their definition is a conduit.
		IMachineList[] lists = MachineManager.instance.typeBasedLists;
		for (int t = 0; t < lists.Length; t++) {
			IMachineList list = lists[t];
			if (list == null || list.liveMachineCount == 0 || !CanTypeBePowerConduit(list.myType)) {
				continue;
			}

			for (int i = 0; i < list.GetCurrentArrayCount(); i++) {
				if (!list.IsValidIndex(i) || (list.myType == MachineTypeEnum.Structure && !IsPowerConduit(list.GetBuilderInfo(i)))) {
					continue;
				}

				GenericMachineInstanceRef machineRef = new GenericMachineInstanceRef(i, list.myType, list.GetInstanceIdAtIndex(i));
				if (LookupPowerConduit(machineRef) < 0) {
					recentlyAddedPowerStructures.Add(machineRef);
				}
			}
		}

		if (recentlyAddedPowerStructures.Count > 0) {
			HandleAddedPowerConduitStructures(recentlyAddedPowerStructures);
		}

		// The rebuild runs only when flagged; the update then always runs with the fixed tick
		// size.
		if (flagConduitsStateAsModified) {
			CombinePowerNetworkGroups();
		}

		UpdatePowerNetworks(MachineManager.TICK_SIZE, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RecalculateIndicatorFlags() {
		flagConduitsStateAsModified = true;
	}
}
