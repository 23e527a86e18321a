/*
 * Describes the transit pole machine type: its height range, pivot offset, inventories and
 * crossbar transforms. Each pole's height is saved and loaded through an ExtraPoleSaveData record.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TransitPoleDefinition : MachineDefinition<TransitPoleInstance, TransitPoleDefinition>
{
	[Serializable]
	public class PoleVisuals
	{
		/// <summary>
		/// TransitPoleInstance indexes three transforms from each array, so both need at least
		/// three.
		/// </summary>
		public Transform[] cableCrossbarUp;

		public Transform[] cableCrossbarDown;
	}

	[Serializable]
	public class ExtraPoleSaveData
	{
		public int height;
	}

	public int minHeight;

	public int maxHeight;

	public Vector3 polePivotOffset;

	public InventoryDef[] myInventories;

	public PoleVisuals visuals;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.TransitPole;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<TransitPoleInstance, TransitPoleDefinition> GenerateMachineList()
	{
		return new MachineInstanceList<TransitPoleInstance, TransitPoleDefinition>(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref TransitPoleInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		// A new record carrying only the height is written on every save.
		ExtraPoleSaveData extraPoleSaveData = new ExtraPoleSaveData
		{
			height = inst.myHeight
		};
		saveData.SetExtraData(extraPoleSaveData);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref TransitPoleInstance inst, in SaveState.BuildableSaveData saveData)
	{
		// Height stays unchanged when the save has no extra data.
		if (saveData.HasExtraData())
		{
			inst.myHeight = saveData.ConvertExtraData<ExtraPoleSaveData>().height;
		}
	}
}
