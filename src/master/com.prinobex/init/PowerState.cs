using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class PowerState {

	public PowerNetwork[] powerNetworks;
	public HighVoltageNetwork[] hvNetworks;
	public List<int> availablePowerNetworkSlots;
	public List<int> availableHighVoltageNetworkSlots;
	public PowerConduitNode[] allConduits;
	public Queue<int> unusedPowerConduits;
	public Dictionary<uint, int> conduitMappings;
	public float powerOutputMultiplier;
	public float _lastAccumGain;
	public readonly HashSet<GenericMachineInstanceRef> recentlyAddedPowerStructures = new HashSet<GenericMachineInstanceRef>();
	public readonly HashSet<int> adjacentToRemovedConduits = new HashSet<int>();
	public static bool[] networkStates;
	public static bool[] networkChanged;
	public bool didAnyLosePower;
	public bool flagMachineLostPower;
	public bool isFirstUpdate;
	public bool flagConduitsStateAsModified;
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
	public void UpdatePowerNetworks(float dt, bool isRefresh) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TrackPowerStatusChanges() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int InitNewPowerConduit(GenericMachineInstanceRef machineRef) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int LookupPowerConduit(in GenericMachineInstanceRef machineRef) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidatePendingDiagonals(in int conduitIndex) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HelperFuncForDiagonalChecking(in PowerConduitNode c1, in PowerConduitNode c2, in int valToAdd) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CanTypeBePowerConduit(in MachineTypeEnum machineType) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsPowerConduit(in BuilderInfo bi) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdatePowerConduitConnectionsChange(in GenericMachineInstanceRef conduitMachineRef, in GenericMachineInstanceRef obj, bool isConnecting) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearPowerConduit(int powerConduitIndex) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleDeletingPowerConduitStructure(GenericMachineInstanceRef machineRef) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleRotatingPowerConduitStructure(in GenericMachineInstanceRef machineRef, in int newYawRot) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleRemovedPowerConduits() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleAddedPowerConduitStructures(HashSet<GenericMachineInstanceRef> newlyAddedPowerConduits) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetForConduit(int startingConduitId, PowerNetwork pn) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddConduitChain(in int startingConduitId, PowerNetwork pn) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkPowerNetworkEmpty(int id) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PowerNetwork CreateNewPowerNetwork() {
		PowerNetwork powerNetwork = default;
		return powerNetwork;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExpandPowerNetwork() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CombinePowerNetworkGroups() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkHighVoltageNetworkEmpty(int id) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public HighVoltageNetwork CreateNewHighVoltageNetwork() {
		HighVoltageNetwork highVoltageNetwork = default;
		return highVoltageNetwork;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExpandHighVoltageNetwork() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleNewHvcConnection(ref HighVoltageCableInstance cableInst) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleBreakHvcConnection(GenericMachineInstanceRef machineRef, int prevNetwork) {}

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
	public void ResolvePowerRedundancyForTick(int tick) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RecalculateIndicatorFlags() {
		flagConduitsStateAsModified = true;
	}
}
