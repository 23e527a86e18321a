/*
 * Inserter definition asset: stack, filter and infinite flags, visuals prefab, arm length, cycle
 * rate, burner fuel rate and sound timings, plus nested types for visual state, save data and
 * audio slots. GetInstanceType returns Inserter so shared machine code can pick the right type.
 */
using GPUInstancer;
using System;
using Unity.Mathematics;
using UnityEngine;

public class InserterDefinition : MachineDefinition<InserterInstance, InserterDefinition>
{
	public bool isStack;
	public bool isFilter;
	public bool isInfinite;
	public InserterVisuals visualsPrefab;
	/// <summary>
	/// The Min attributes limit inspector input: arm length at least 1 and rates above zero.
	/// </summary>
	[Min(1f)]
	public int armLength;
	[Min(1E-10f)]
	public float cyclesPerMinute;
	[Tooltip("Only applies to Burner Inserters")]
	[Min(1E-10f)]
	public float fuelConsumptionRate;
	public InserterInstance.InserterSoundTiming rotateToGiveSoundTiming;
	public InserterInstance.InserterSoundTiming rotateToTakeSoundTiming;

	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.Inserter;
	}

	[Serializable]
	public struct InserterVisStateData
	{
		public InserterInstance.InserterSound queuedSound;
		public InserterDefinition.DirectionalityStatus directionalityStatus;
		public static InserterInstance.InserterSound[] MAPPING;
	}

	public enum DirectionalityStatus : int
	{
		None = 0,
		MachineInput = 1,
		MachineOutput = 2,
		MachineToMachine = 3,
		ConveyorToConveyor = 4
	}

	[Serializable]
	public class ExtraInserterSaveData
	{
		public int filterId;
		public float animState;
		public InserterInstance.ArmState armState;
		public int resId;
		public int stack;
		public int fuelId;
		public float fuelLeft;
	}

	public enum InserterAudioSrcs : int
	{
		ArmExtend = 0,
		ArmRetract = 1,
		Rotate = 2
	}
}
