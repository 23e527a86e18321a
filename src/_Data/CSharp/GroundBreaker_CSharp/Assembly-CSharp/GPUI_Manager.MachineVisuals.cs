/*
 * Updates the streamed visuals of power generators and planters from their grid info. Each update
 * returns early when the update mode is None. Otherwise it moves the visual's transform to the
 * world grid position and turns it about the vertical axis by 90 degrees per rotation index.
 */
using UnityEngine;

public partial class GPUI_Manager
{
    public FloorVisuals floorVisuals;

    public void DoPowerGeneratorUpdateStreamedVisuals(ref PowerGeneratorInstance inst, PowerGeneratorMachineList.PowerGeneratorMachineListVisualData visData, float dt, MachineGpuiUpdateType updateMode)
    {
        if (updateMode == MachineGpuiUpdateType.None)
        {
            return;
        }
        // Power generators use a separate public method for the transform step, while planters
        // inline the same two lines.
        DoPowerGeneratorUpdateStreamedTransforms(ref inst, visData);
    }

    public void DoPowerGeneratorUpdateStreamedTransforms(ref PowerGeneratorInstance inst, PowerGeneratorMachineList.PowerGeneratorMachineListVisualData visData)
    {
        visData.transform.position = inst.gridInfo.worldGridPosition;
        // A rotationIndex of 3 gives a yaw of 270 degrees.
        visData.transform.rotation = Quaternion.Euler(0f, 90f * inst.gridInfo.rotationIndex, 0f);
    }

    public void DoPlanterUpdateStreamedVisuals(ref PlanterInstance inst, PlanterMachineList.PlanterMachineListVisualData visData, float dt, MachineGpuiUpdateType updateMode)
    {
        if (updateMode == MachineGpuiUpdateType.None)
        {
            return;
        }
        visData.transform.position = inst.gridInfo.worldGridPosition;
        visData.transform.rotation = Quaternion.Euler(0f, 90f * inst.gridInfo.rotationIndex, 0f);
    }
}
