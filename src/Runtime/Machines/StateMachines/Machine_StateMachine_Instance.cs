/*
 * Holds player spawn data and the machine status list. MachineStatus values come from declaration
 * order, so inserting a member shifts the number of every later member.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public struct PlayerSpawnInfo
{
    public Vector3 pos;
    public Quaternion rot;
    public int tier; //teleporter level
    public int spawnIndex;
}

public enum MachineStatus
{
    None,
    Working,
    MakingResource,
    OutOfFuel,
    OutOfPower,
    OutOfIngredients,
    NoRecipeSet,
    Damaged,
    Filtering,
    Paused,
    GenericError,
    NeedAccumEnergy,
    NeedCranking,
    BlastedExplosive,
    BlastedOre,
    Extending,
    Mining,
    DepletedOfOre,
    OutputFull,
    Automated,
    Blasted,
    Placed,
    HighCapacity
}
