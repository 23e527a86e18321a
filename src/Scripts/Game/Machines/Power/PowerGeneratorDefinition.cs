using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices; // built-in attributes
using FENVENIX_GlobalExtentions;
using NaughtyAttributes;
using MessagePack;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class PowerGeneratorDefinition : MachineDefinition<PowerGeneratorInstance, PowerGeneratorDefinition>
{
	public bool usesFuel;
	public bool isCrankDriven;
	public float fuelConsumptionRate; // fuel consumed per second (if > 0)
	public float powerDuration;       // Percentage seconds per unit fuel
	public int torqueDemand;          // Torque demand (if > 0)									   
	
	[Header("Axle Port Settings")]
	[Min(1)]
	public int maxAxleExtensionAmount;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldTieIdleAudioWithIsOnState()
	{
		return false;
	}

	/// <summary>
	/// validateAddResources always passes inventory index 0, whatever index the caller gives.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<PowerGeneratorInstance> CreateResourceContainerImplementation()
	{
		// Only support one produced item at a time currently.
		var result = new FunctionContainerForMachineInstance<PowerGeneratorInstance>
		{
			addResources = PowerGeneratorInstance.AddResources,
			canGiveAnyResource   = (ref PowerGeneratorInstance me) => me.InvContainsAtLeast(1),
			canGiveResources = (ref PowerGeneratorInstance me, int resId, int count) => me.InvContainsAtLeast(resId, count),
			takeInputStacksFunc = (ref PowerGeneratorInstance me, ref List<ResourceStack> stack, bool checkValidity, bool allGood) => me.FillAvailableFuelStacks(ref stack, checkValidity, allGood),
			validateAddResources = (ref PowerGeneratorInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) => me.ValidateAddResources(resId, 0, out slotNum, validationType),
			refreshInventoryState   = (ref PowerGeneratorInstance me) => me.RefreshInventoryState(),
			takeAll = (ref PowerGeneratorInstance me) => me.TakeAll(true),
			refreshOutputStateFunc = (ref PowerGeneratorInstance me) => me.RefreshInventoryState(),
			takeAvailableRes = (ref PowerGeneratorInstance me, out ResourceStack stack, int filterType, int maxCount) => me.TakeAvailableRes(out stack, filterType, maxCount)
		};

		return result;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.PowerGenerator;
	}

	/// <summary>
	/// This only flags the animator for a refresh on the next update and changes nothing else.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ActivateCrank(MachineInstanceRef<PowerGeneratorInstance> instToCrank)
	{
		instToCrank.GetCommonInfo().shouldUpdateAnimatorNextUpdate = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref PowerGeneratorInstance newInstance)
	{
		newInstance._myDef = this;
		newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
		for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
			newInstance.commonInfo.inventories[index].InitData();
		// Runs last, after _myDef and the inventories are in place.
		newInstance.UpdatePredictedPowerOutput();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<PowerGeneratorInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		instRef.gridInfo.graphToUpdate = MachineManager.instance.typeBasedLists[(int) GetInstanceType()];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDeconstruct(ref PowerGeneratorInstance erasedInstance)
	{
		if (erasedInstance.commonInfo.progressBar != null)
		{
			// Destroy the bar first: it's tied to us, and we're dead!
			erasedInstance.commonInfo.progressBar.DestroySelf();
			// Nulled so later checks on this instance do not reach the destroyed bar.
			erasedInstance.commonInfo.progressBar = null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void RotateBy(ref PowerGeneratorInstance inst, int amount)
	{
		inst.gridInfo.rotationIndex += amount;
		inst.gridInfo.worldGridPosition = GridDataHashless.RotatePos(inst.gridInfo.worldGridPosition, inst.gridInfo.worldGridPosition, amount);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		updateXfms = null;
		updateStates = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref PowerGeneratorInstance inst, 
		ref StreamedMachineData<PowerGeneratorInstance, PowerGeneratorDefinition> streamedData, float dt)
	{
		// machineVisuals must be a PowerGeneratorMachineListVisualData, or the cast gives null and
		// the next line throws.
		var powGenVisData = streamedData.machineVisuals as PowerGeneratorMachineList.PowerGeneratorMachineListVisualData;
		powGenVisData.gpuiMan.DoPowerGeneratorUpdateStreamedVisuals(ref inst, powGenVisData, dt, streamedData.type.myMachineList.DetermineUpdateMode());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateTransforms(ref PowerGeneratorInstance inst, 
	ref StreamedMachineData<PowerGeneratorInstance, PowerGeneratorDefinition> streamedData)
	{
		var powGenVisData = streamedData.machineVisuals as PowerGeneratorMachineList.PowerGeneratorMachineListVisualData;
		powGenVisData.gpuiMan.DoPowerGeneratorUpdateStreamedTransforms(ref inst, powGenVisData);
	}

	/// <summary>
	/// The hologram moves only when the generator is not aligned and a port index came back.
	/// Otherwise its current position is written back unchanged. The extension limit is 1 for water
	/// wheels and 4 for everything else.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SyncHologramTransformForCrankGenerator(StreamedHologramData holo, ref GridInfo grid) 
	{
		Vector3 pos = holo.transform.position;
		
		if (!IsCrankGeneratorAlignedWithAxlePort(ref grid, Player.instance.builder.CurrentBuilder.curBuilderInfo, out int portIndex, out int length, out MachineTypeEnum machineType) && portIndex >= 0)
		{
			// Move the object if it position does not align.
			
			int maximumPortExtension = (machineType is MachineTypeEnum.WaterWheel) ? 1 : 4;
			
			// Get the closes port to the hologram
			grid.axlePortConnections[portIndex].port.gridCenter.TryGetCoords(out Vector2Int coordSubset);
			// Among ports at the chosen port's grid coordinates, this prefers one whose machine
			// matches machineType. It falls back to the original port.
			int newPortIndex = grid.axlePortConnections.FindIndex(x =>
			{
				x.port.gridCenter.TryGetCoords(out Vector2Int t1); // cord here
				return (t1 == coordSubset) && x.machineReference.typeIndex == machineType;
			});
			if (newPortIndex < 0) { newPortIndex = portIndex; }

			var connect = grid.axlePortConnections[newPortIndex];
			
			ref PowerGeneratorInstance g = ref PowerGeneratorMachineList.GetFromRef(connect.connectedMachine);

			// Quick way to check if the machine is in hologram zone.
			if (g._myDef.isCrankDriven)
			{
				// At or past the limit, the hologram goes to the grid edge on the port's side.
				// Below it, the hologram goes to the generator's next crank position.
				int x = g.gridInfo.axleCount;
				// Send it to the max position if it can.
				pos = (x >= maximumPortExtension) ? grid.GetPosAtEdgeOfGrid(connect.port.gridDims.x, connect.port.gridDims.y, connect.port.direction) : g.gridInfo.GetCrankGeneratorNextPosition(connect.port.direction);
			}
			else
			{
				// For other machines, the hologram sits one unit from that machine, along the port
				// direction turned 90° about Y.
				pos = connect.connectedMachine.GetGridInfo().worldGridPosition + Vector3.forward.ApplyRotationToVector(Quaternion.LookRotation(connect.port.direction) * Quaternion.Euler(0, 90, 0));
			}
		}

		holo.transform.position = pos;
	}
	
	/// <summary>
	/// Only Input ports are scanned, and end ports are never candidates. Unconnected end ports go
	/// into endPortsExcluded. Only those seen before the matching port affect the length rule, so
	/// port order matters. A port matches when its offset equals the grid position. For a water
	/// wheel, it also matches one step along the builder direction times axleCount (at least 1),
	/// plus one up. If nothing matches, the result is false with portIndex -1 and machineType NONE.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsCrankGeneratorAlignedWithAxlePort(ref GridInfo gridInfo, BuilderInfo type, out int portIndex, out int length, out MachineTypeEnum machineType)
	{
		Vector3 pos = gridInfo.worldGridPosition;
		int axleCount = gridInfo.axleCount;
		length = 0;

		HashSet<int> endPortsExcluded = new HashSet<int>();
		
		// Iterates over all axle ports
		for (int index1 = 0; index1 < gridInfo.axlePortConnections.Count; index1++)
		{
			var port = gridInfo.axlePortConnections[index1];

			// we don't care about ports of input directions.
			if (port.interactDir != InOutEnum.Input) { continue; }
	
			// Check if it's an 'end port' and if it's not connected, if it is we exclude it so we prevent extending the machine in that direction.
			if (port.port.isEndPort) { if (!port.connectedToOtherPort) { endPortsExcluded.Add(index1); } continue; }
			
			// For example, a water wheel port whose generator already has 1 axle is skipped. Other
			// ports are skipped once their generator reaches 4 axles.
			int maximumPortExtension = (port.machineReference.typeIndex is MachineTypeEnum.WaterWheel) ? 1 : 4;

			// If the amount of axles under it has surpassed the limit skip it.
			if (port.connectedMachine.GetTyped<PowerGeneratorInstance>().gridInfo.axleCount >= maximumPortExtension) { continue; }
			
			machineType = port.machineReference.typeIndex;

			// Check is dependent on type of machine, a mill can only have a single axle, and so there's extra logic.
			if (port.port.offsetFromPivot == pos || (machineType is MachineTypeEnum.WaterWheel && port.port.offsetFromPivot == pos + GridDataHashless.BuilderInfoToCoordsDir(gridInfo.rotationIndex, type) * ((axleCount != 0) ? axleCount : 1) + Vector3.up))
			{
				// So if we were at 0 connected machines, there were no axle ports in this grid yet, we can be at 2 length max
				// However if a mill is there the port is excluded from checks so it is still 0.
				// Otherwise the length is how many axles there currently are, and in the first 2 conditions the generator would push the mill right UP!
				if (axleCount == 0 || endPortsExcluded.Count == 0)
				{
					// As there is no axle port, we set the length to 2.
					// This means when the crank generator is placed, 
					// it will automatically take the row of 2 axles
					// that are on its right side, prioritizing the (1) ports farest right. 
					length = 2;
					// This path always reports not aligned, with length 2 and type PowerGenerator.
					machineType = MachineTypeEnum.PowerGenerator;
					portIndex = index1;
					return false;
				}
				
				// If the axle port has a crank on it, we can extend it, else, we forget about the port.
				if (port.interactDir == InOutEnum.Input
						&& port.connectedMachine.typeIndex == MachineTypeEnum.PowerGenerator
						&& port.connectedMachine.GetTyped<PowerGeneratorInstance>().powerInfo.powerOrientation == PowerOrientationEnum.AxleBased)
				{
					// Else, there is at least 1 axle, so we set the length to the axle count. But because we exclude the last port,
					// we deduct 1 from it. 
					length = axleCount - 1;
					// For example, axleCount 3 gives length 2 and returns true, because 2 < 4.
					portIndex = index1;
					
					// If we reached our limit
					return axleCount - 1 < maximumPortExtension;
				}
			}
		}
			
		portIndex = -1;
		machineType = MachineTypeEnum.NONE;
		return false;
	}
	
	
	[Serializable]
	[MessagePackObject(true)]
	public class ExtraGeneratorSaveData
	{
		public int fuelType;
		public float fuelLeft;
		public float powerDuration;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref PowerGeneratorInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		// powerDuration is taken from the definition, not the instance. LoadStateData restores it
		// into maxPowerDuration.
		saveData.genericData = MessagePackSerializer.Serialize(new ExtraGeneratorSaveData
		{
			fuelType = inst.fuelType,
			fuelLeft = inst.fuelLeft,
			powerDuration = powerDuration
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref PowerGeneratorInstance inst, in SaveState.BuildableSaveData saveData)
	{
		// Without generic data, the instance keeps what InitInstance set.
		if (saveData.genericData != null)
		{
			ExtraGeneratorSaveData data = MessagePackSerializer.Deserialize<ExtraGeneratorSaveData>(saveData.genericData);

			inst.fuelType = data.fuelType;
			inst.fuelLeft = data.fuelLeft;
			
			// An Empty fuel type skips the lookup. Otherwise data.fuelType must index a FuelInfo,
			// or the explicit cast throws.
			if (inst.fuelType != ResourceTypeEnum.Empty)
			{
				FuelInfo fuelInfo = (FuelInfo)GameDefines.instance.resources[data.fuelType];
				// fuelAmount is not saved; it is reset to the fuel's maxCount.
				inst.fuelAmount = fuelInfo.maxCount;

				// As we can have a different power duration for the same type of fuel over a machine definition, this solves the issue of reloading the world
				// and that fuel burning faster or slower for no reason.
				inst.maxPowerDuration = data.powerDuration;
			}
		}
	}
}
