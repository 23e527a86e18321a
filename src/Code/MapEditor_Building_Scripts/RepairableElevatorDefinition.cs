/*
 * Definition for repairable elevator instances. It routes the inventory hooks to the instance's
 * requirement-based add, validate and refresh methods, and starts new instances undiscovered with
 * at least one initialized inventory. Every built elevator gets the full list of gated door
 * configurations. Save data records interactionState, peak energy and each config's id.
 */
using System;

public class RepairableElevatorDefinition : MachineDefinition<RepairableElevatorInstance, RepairableElevatorDefinition>
{
	[Serializable]
	public class ExtraRepairableElevatorSaveData
	{
		public int interactionState;
		public float mostEnergyAvailable;
		public int[] configIds;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.RepairableElevator;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<RepairableElevatorInstance> CreateResourceContainerImplementation()
	{
		return new FunctionContainerForMachineInstance<RepairableElevatorInstance>
		{
			addResources = RepairableElevatorInstance.AddResources,
			validateAddResources = RepairableElevatorInstance.ValidateAddResources,
			refreshInventoryState = (ref RepairableElevatorInstance me) => me.RefreshResourceRequirements()
		};
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void InitInstance(ref RepairableElevatorInstance newInstance)
	{
		base.InitInstance(ref newInstance);
		newInstance._myDef = this;
		// At least one inventory is created even if numInventories reports zero.
		newInstance.commonInfo.inventories = new Inventory[Math.Max(1, newInstance.numInventories)];
		for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
		{
			newInstance.commonInfo.inventories[i].InitData();
		}
		newInstance.interactionState = 0;
		newInstance.RefreshResourceRequirements();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<RepairableElevatorInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		// Every built elevator takes the whole gatedDoorConfigurations list, converted to an
		// array, before the base build step.
		instRef.Get().SetConfigList(GameDefines.instance.gatedDoorConfigurations.ToArray());
		base.OnBuild(instRef, in saveData);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref RepairableElevatorInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		base.SaveStateData(ref inst, ref saveData);
		int[] configIds = null;
		if (inst.myConfigs != null)
		{
			configIds = new int[inst.myConfigs.Length];
			for (int i = 0; i < configIds.Length; i++)
			{
				// A null config slot is stored as -1.
				configIds[i] = inst.myConfigs[i] != null ? inst.myConfigs[i].uniqueId : -1;
			}
		}
		saveData.extraData = new ExtraRepairableElevatorSaveData
		{
			interactionState = inst.interactionState,
			mostEnergyAvailable = inst.mostEnergyAvailable,
			configIds = configIds
		};
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref RepairableElevatorInstance inst, in SaveState.BuildableSaveData saveData)
	{
		base.LoadStateData(ref inst, in saveData);
		if (!(saveData.extraData is ExtraRepairableElevatorSaveData extra))
		{
			return;
		}
		inst.interactionState = extra.interactionState;
		// Only the peak energy is restored; no current energy is saved for elevators.
		inst.mostEnergyAvailable = extra.mostEnergyAvailable;
		// Configs are replaced only when ids were saved and the config table exists; otherwise the
		// instance's current configs are left as they are.
		if (extra.configIds != null && extra.configIds.Length > 0 && GameDefines.instance.gatedDoorConfigurations != null)
		{
			GatedDoorConfiguration[] configs = new GatedDoorConfiguration[extra.configIds.Length];
			for (int i = 0; i < configs.Length; i++)
			{
				int configId = extra.configIds[i];
				// Ids with no matching configuration leave a null entry, keeping positions aligned
				// with the saved array.
				configs[i] = GameDefines.instance.gatedDoorConfigurations.Find(c => c.uniqueId == configId);
			}
			inst.SetConfigList(configs);
		}
	}
}
