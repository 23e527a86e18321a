/*
 * Scene-side state for floor rendering. RefreshSnapPoints enables each entry's collider when its
 * floor instance has a power source or its state asks to show power. FloorMachineList calls it
 * after each visual pass and HandleCleanup calls it too. genericData is the per-instance buffer
 * that FloorMachineList fills and hands to the GPUI property block.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Profiling;


public class FloorVisuals : MachineVisuals<FloorInstance, FloorDefinition>
{
    public bool needRefreshSnapPoints;

    public struct VisData
    {
        public int dataIdx;
        public int stateIdx;
    }

    public struct VisDataList
    {
        public bool isCreated;
        public System.Collections.Generic.List<VisData> dataList;
        public FloorInstance[] unsafePtr;
    }

    public struct VisState
    {
        public bool usrShowPower;
    }

    public VisDataList visDataList;
    public Collider[] colliders = new Collider[0];
    public VisState[] states = new VisState[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSnapPoints()
    {
        if (visDataList.isCreated)
        {
            for (int i = 0; i < visDataList.dataList.Count; i++) {
                var curData = visDataList.dataList[i];
                ref var curInst = ref visDataList.unsafePtr[curData.dataIdx];
                // Entry i controls colliders[i]. dataIdx selects the instance in unsafePtr and
                // stateIdx selects the state, so colliders must be at least as long as dataList.
                colliders[i].enabled = curInst.hasPowerSource || states[curData.stateIdx].usrShowPower;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRefreshSnapPoints()
    {
        // Only raises the flag; the refresh itself happens in RefreshSnapPoints.
        needRefreshSnapPoints = true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleCleanup()
    {
        base.HandleCleanup();
        RefreshSnapPoints();
    }

    /// <summary>
    /// Copied into the shared FloorInstance.showPowerStatus by SetGameObjReference.
    /// </summary>
    public bool showPowerStatus;
    public Vector4[] genericData = new Vector4[0];
    public GPUI_Manager.DataForGPUI _genericPropertiesBlock = new GPUI_Manager.DataForGPUI();
}
