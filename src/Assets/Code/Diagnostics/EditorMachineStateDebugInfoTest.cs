using System;
using UnityEngine;
using UnityEngine.Profiling;

using static MachineDefinition;

[Serializable]
public class EditorMachineStateDebugInfoTest
{
    public GenericMachineInstanceRef machineRef;

    public virtual void RefreshData(ref MachineBasedLogisticsObject obj, GameObject gameObj)
    {
    }
}
