/*
 * A serializable machine description: asset id, layer, built state, a list of GameObjects of its
 * type, resource info and upgrade costs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MachineData
{
    public int assetId;
    public int machineLayer;
    public MachineBuiltState machineState;
    /// <summary>
    /// Created with an empty GameObject list, so a fresh MachineData can be added to at once.
    /// </summary>
    public MachinesNet machinesNet = new MachinesNet();
    public ResourceInfo resourceInfo;
    public Upgrade[] upgrades;

    public enum MachineBuiltState
    {
        IsNotBuilt,
        IsBuilt
    }

    [Serializable]
    public class MachinesNet
    {
        public List<GameObject> machinesOfType = new List<GameObject>();
    }

    [Serializable]
    public struct Upgrade
    {
        /// <summary>
        /// Each upgrade carries only an integer cost.
        /// </summary>
        public int cost;
    }
}
