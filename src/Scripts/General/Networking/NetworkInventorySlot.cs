/*
 * Compact inventory entry sent over the network, holding a slot index, resource ID and quantity
 * plus a slot type and a power level. Implicit conversions build it from several resource and
 * reward types, and each conversion fills slotIndex and resID in its own way. Reading those two
 * fields correctly therefore depends on knowing which source type produced the entry.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public struct NetworkInventorySlot
{
    public int slotIndex;

    public int resID;

    public int quantity;

    public int slotType;

    public int currentPowerLevel;

    /// <summary>
    /// Rebuilds a stack from resID and quantity only; slotIndex, slotType and currentPowerLevel
    /// play no part.
    /// </summary>
    public ResourceStack resourceStack
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return new ResourceStack(resID, quantity); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkInventorySlot(int resID, int quantity, int slotType, int slot, int currentPowerLevel)
    {
        this.slotIndex = slot;
        this.resID = resID;
        this.quantity = quantity;
        this.slotType = slotType;
        this.currentPowerLevel = currentPowerLevel;
    }

    /// <summary>
    /// Puts the resource's uniqueId in slotIndex and -1 in resID, and a stack with no info gives
    /// slotIndex -1. In this and every conversion below, slotType and currentPowerLevel stay 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(ResourceStack stack)
    {
        return new NetworkInventorySlot
        {
            slotIndex = (stack.info != null) ? stack.info.uniqueId : -1,
            resID = -1,
            quantity = stack.count
        };
    }

    /// <summary>
    /// Uses a fixed slotIndex of 13 and puts the reward resource's uniqueId in resID.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(DestructibleReward reward)
    {
        return new NetworkInventorySlot
        {
            slotIndex = 13,
            resID = reward.resource.uniqueId,
            quantity = reward.quantity
        };
    }

    /// <summary>
    /// Same layout as the ResourceStack conversion, with the quantity taken from the pair's value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(KeyValuePair<ResourceInfo, int> pair)
    {
        return new NetworkInventorySlot
        {
            slotIndex = ((pair.Key != null) ? pair.Key.uniqueId : -1),
            resID = -1,
            quantity = pair.Value
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(ResourceInfo info)
    {
        return new NetworkInventorySlot
        {
            slotIndex = ((info != null) ? info.uniqueId : -1),
            resID = -1,
            quantity = 0
        };
    }

    /// <summary>
    /// Offsets the databank entry ID by 10000 in slotIndex, so entry 5 becomes 10005, with resID 1
    /// and the required fragment count as quantity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(FragmentReward reward)
    {
        return new NetworkInventorySlot
        {
            slotIndex = 10000 + reward.databankEntryId,
            resID = 1,
            quantity = reward.fragmentsRequired
        };
    }

    /// <summary>
    /// Here slotIndex carries the databank entry ID directly and resID carries the reward
    /// resource's uniqueId.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator NetworkInventorySlot(Reward reward)
    {
        return new NetworkInventorySlot
        {
            slotIndex = reward.databankEntryID,
            resID = reward.info.uniqueId,
            quantity = reward.quantity
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return string.Concat(new object[]
        {
            "NetworkInventorySlot {slotIndex: ",
            this.slotIndex,
            "}{resID: ",
            this.resID,
            "}{quantity: ",
            this.quantity,
            "}"
        });
    }
}
