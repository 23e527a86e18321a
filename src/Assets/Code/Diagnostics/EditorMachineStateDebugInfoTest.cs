/*
 * A serializable holder for a machine reference, with a RefreshData hook that does nothing unless
 * overridden.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;


[Serializable]
public class EditorMachineStateDebugInfoTest
{
    public GenericMachineInstanceRef machineRef;

    public virtual void RefreshData(ref MachineBasedLogisticsObject obj, GameObject gameObj)
    {
    }
}
