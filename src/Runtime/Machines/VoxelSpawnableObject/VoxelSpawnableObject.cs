/*
 * Kinds of voxel edit an action can perform, from digging and filling to extraction and deposit.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public enum VoxelActionType
{
    Dig,
    Soft_Replace,
    Fill,
    Hard_Set,
    DigWithBorder,
    Flatten,
    Add,
    Remove,
    Join,
    Detach,
    Destruction,
    Overwrite,
    Extraction,
    ResourceDeposit
}
