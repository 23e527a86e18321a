/*
 * Keeps a typed copy of one machine instance, taken from a generic reference each time RefreshData
 * runs, for inspection on a component.
 */
using System;
using UnityEngine;

public class EditorMachineStateDebugInfo<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    public GenericMachineInstanceRef machineRef;
    public T inst;

    public void RefreshData()
    {
        try
        {
            if (machineRef.IsValid())
                inst = machineRef.GetTyped<T>();
        }
        catch(ArgumentOutOfRangeException e)
        {
            // If the lookup throws out of range, both the copy and the reference go back to
            // defaults.
            inst = new T();
            machineRef = new GenericMachineInstanceRef();
        }
    }
}
