/*
 * Generic contract for struct machine instances on top of the untyped interface, with ref
 * accessors to shared info blocks and default methods for limits, debug lookup, screen position
 * and spawn data.
 */
using UnityEngine;

// Token: 0x02000884 RID: 2180
public interface IMachineInstance<T> : IUntypedMachineInstance where T : struct, IMachineInstance<T>
{
	// Token: 0x06003983 RID: 14723
	ref CommonMachineInfo GetCommonInfoRef(ref T inst);

	// Token: 0x06003984 RID: 14724
	ref GridInfo GetGridInfoRef(ref T inst);

	// Token: 0x06003985 RID: 14725
	ref PowerInfo GetPowerInfoRef(ref T inst);

	// Token: 0x17000524 RID: 1316
	// (get) Token: 0x06003986 RID: 14726
	FunctionContainerForMachineInstance<T> funcStruct { get; }

	// Token: 0x06003987 RID: 14727
	void CopyFrom(in T src);

	bool OverrideMachLimit => false;

	int OverridenLimit => int.MaxValue;

	int FindInDebugMachineList(int index)
	{
		// Returns the index only inside debugActiveMachines: with 5 entries, 4 gives 4 and 5 gives
		// -1.
		return index >= 0 && index < MachineManager.instance.debugActiveMachines.Count ? index : -1;
	}

	Vector3 ScreenPos(MachineInstanceRef<T> machine)
	{
		Camera cam = Camera.main;
		// Without a main camera the world-space bottom center is returned unconverted.
		return cam == null ? machine.GetCommonInfo().bottomCenter : cam.WorldToScreenPoint(machine.GetCommonInfo().bottomCenter);
	}

	void GetSpawnInfo(MachineInstanceRef<T> machine, out ResourceSpawnType spawnType, out Vector3 spawnPosition, out Quaternion spawnRotation, out Inventory[] spawnInventories)
	{
		ref CommonMachineInfo info = ref machine.GetCommonInfo();
		spawnType = ResourceSpawnType.DEFAULT;
		spawnPosition = info.bottomCenter;
		// Each rotation step is 90 degrees of yaw, so rotationIndex 3 gives 270.
		spawnRotation = Quaternion.Euler(0f, 90f * machine.gridInfo.rotationIndex, 0f);
		// A null inventory array becomes an empty one, so callers can loop without a null check.
		spawnInventories = info.inventories ?? new Inventory[0];
	}
}
