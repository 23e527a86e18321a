/*
 * Sets one machine's facing in quarter turns. It looks the machine up by id and stores the facing
 * as its yaw byte, then rotates the transform about the vertical axis when a transform exists. One
 * shared instance is created when the class loads.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FactoryVoxelUpdatesController
{
	public static FactoryVoxelUpdatesController instance = new FactoryVoxelUpdatesController();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddSingleTransformRotate(uint instanceId, int facing, MachineTypeEnum type)
	{
		// An unknown id or a machine of another type returns with nothing changed.
		if (!MachineManager.instance.GetGenericRefFromId(instanceId, out GenericMachineInstanceRef machineRef) || machineRef.typeIndex != type)
		{
			return;
		}
		ref CommonMachineInfo commonInfo = ref machineRef.GetCommonInfo();
		commonInfo.yawValue = (byte)facing;
		Transform transform = commonInfo.transform;
		if (transform != null)
		{
			// Facing 3 gives a 270-degree yaw; the yaw byte is still stored when there is no
			// transform.
			transform.rotation = Quaternion.Euler(0f, 90f * facing, 0f);
		}
	}
}
