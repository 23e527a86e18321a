/*
 * Holds shared factory visual state on one scene object that is created on first use: a machine
 * list and dirty flag per machine type, the chunks being checked for obscuring, the chunk dither
 * settings, and five separate dither tables. Other code reaches it through the instance property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FactoryVisualsManager : MonoBehaviour
{
    public static FactoryVisualsManager _instance;
    /// <summary>
    /// There is one entry per MachineTypeEnum value, so indexing with a cast enum value works only
    /// while the values run from 0 without gaps.
    /// </summary>
    public bool[] syncListDirtyBits = new bool[Enum.GetValues(typeof(MachineTypeEnum)).Length];
    public IMachineList[] machineLists = new IMachineList[Enum.GetValues(typeof(MachineTypeEnum)).Length];
    /// <summary>
    /// The set deduplicates by chunk index alone, because ObscuredChunkCheckHelper equality ignores
    /// timeToRemove.
    /// </summary>
    public HashSet<ObscuredChunkCheckHelper> _obscuredChunkIndexSet = new HashSet<ObscuredChunkCheckHelper>();
    public float chunkDitherAmount = 1f;
    public float chunkDitherRadius = 1f;
    public MachineDitherData cubeMachineMachineDithers = new MachineDitherData();
    public MachineDitherData conveyorMachineDithers = new MachineDitherData();
    public MachineDitherData machinePreviewDithers = new MachineDitherData();
    public MachineDitherData machineErrorDithers = new MachineDitherData();
    public MachineDitherData machineWarningDithers = new MachineDitherData();

    public static FactoryVisualsManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's overloaded == also treats a destroyed object as null, so the next access
            // after destruction builds a fresh object.
            if (_instance == null)
            {
                _instance = new GameObject("FactoryVisualsManager").AddComponent<FactoryVisualsManager>();
            }
            return _instance;
        }
    }
}
