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
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void InitInstance(ref RepairableElevatorInstance newInstance)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref RepairableElevatorInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref RepairableElevatorInstance inst, in SaveState.BuildableSaveData saveData)
	{
		throw null;
	}
}
