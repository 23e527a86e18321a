/*
 * DebugMachineInstance is a serializable snapshot for inspecting one machine. It has a typed slot
 * for each of six machine kinds, plus position and velocity, an id, a definition and a bound
 * MachineManager. curType records a machine type, and ReadFrom defines a delegate shape that takes
 * this snapshot and a typed machine instance, both by reference.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]public struct DebugMachineInstance
{
    public MachineTypeEnum curType;
    public AssemblerInstance myAssembler;
    public ChestInstance myChest;
    public FloorInstance myFloor;
    public PlanterInstance myPlanter;
    public PowerGeneratorInstance myPowerGenerator;
    public SmelterInstance mySmelter;
    public Vector3 position;
    public Vector3 velocity;
    public MachineManager mmRef;
    public uint machineId;
    public IMachineDefinition myDefinition;
    
    public delegate void ReadFrom<T>(ref DebugMachineInstance me, ref T target) where T : struct, IMachineInstance<T>;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReadFrom<T> GetFunc<T>(MachineTypeEnum machineType) where T : struct, IMachineInstance<T> => null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set<T>(ref T newInstance) where T : struct, IMachineInstance<T> { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set(IUntypedMachineInstance newInstance, IMachineDefinition def) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BindMMRef(MachineManager mm) {
        mmRef = mm;
    }
}
