/*
 * Base for networked build actions that charge one resource type, resourceCostAmount of
 * resourceCostID, from the local Player inventory. CheckForResources checks or takes the cost,
 * GetPlayerInventoryChanges takes it and reports the new count, and ProcessOnHost builds and then
 * charges on the host; a failure reports the unchanged count as a NetworkInventorySlot. The
 * overloads that take a list store it in playerChanges before delegating.
 */
using System;
using System.Collections.Generic;
using Mirror;
using Rewired;
using UnityEngine;

[Serializable]
public abstract class BuildMachineAction : NetworkAction
{
    /// <summary>
    /// Both default to 0, and with a cost of 0 every resource check passes.
    /// </summary>
    public int resourceCostID = 0;
    public int resourceCostAmount = 0;
    public bool destroyPropsOnBuild = false; //used for deorating to destroy props on buildings, default OFF on everything until we want to add costs to decoration.
    public bool cheat;

    //server's version of the inventory gets stripped here
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public List<NetworkInventorySlot> GetPlayerInventoryChanges(NetworkBuildInfo info)
    {
        // Example: with 5 in stock and a cost of 8, 5 - 8 = -3, so nothing is removed and the slot
        // reports 5; with 10 and a cost of 4, the 4 are removed and the slot reports the recounted
        // 6.
        int num = Player.instance.inventory.GetResourceCount(resourceCostID);

        if (num - resourceCostAmount < 0)
        {
            Debug.LogError($"Uh-oh, the action would result in less than zero of a resource. inv:{num} - cost:{resourceCostAmount} = {num - resourceCostAmount}");
            return new List<NetworkInventorySlot>{new NetworkInventorySlot(
                resourceCostID,num,//set to what it was, negating this transaction.
                0, info.playerSelectedHotBarIndex, 0)};
        }

        Player.instance.inventory.TryRemoveResources(resourceCostID, resourceCostAmount);
        // Recounting after the removal, instead of subtracting, makes the slot hold what the
        // inventory actually has.
        num = Player.instance.inventory.GetResourceCount(resourceCostID);

        return new List<NetworkInventorySlot>{ new NetworkInventorySlot(
                resourceCostID,num
                ,0, info.playerSelectedHotBarIndex, 0)};
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual bool CheckForResources(NetworkedPlayer player, bool isHost, bool cheating, bool actuallyTake = false)
    {
        // Cheating skips the resource checks entirely: a host request is refused, and a client
        // request is accepted only if this action's own cheat flag is also set.
        if (cheating)
        {
            if (isHost)
            {
                Debug.LogError($"Error, an action was requested to be 'cheated' in when hosting! Please create and individual cheat method to make sure you don't cheat as host! (machineID:{((NetworkBuildInfo)GetInfo()).machineId})");
                return false;
            }

            if (!cheat)
            {
                Debug.LogError($"Uh-oh, a host changed the 'cheat' param for a non-host client!!! call this an ADMIN ALERT and determine if something is seriously wrong with host promotions/demotions!");
                return false;
            }

            return true;
        }
        if (Player.instance.inventory.GetResourceCount(resourceCostID) < resourceCostAmount)
        {
            return false;
        }
        // Without actuallyTake this is only a check and the inventory is left as it was.
        if (actuallyTake)
        {
            Player.instance.inventory.TryRemoveResources(resourceCostID, resourceCostAmount);
        }
        return true;
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ProcessOnHost(NetworkBuildInfo info, NetworkConnectionToClient sender)
    {
        //try and add to their account
        var inventory = Player.instance.inventory.GetResourceCount(resourceCostID);

        // The && stops the build from being tried when count minus cost is negative, and the cost
        // is taken only after BuildFromNetworkData returns true.
        if (inventory -(resourceCostAmount) >= 0 && Player.instance.builder.BuildFromNetworkData(info, false))
        {
            Player.instance.inventory.TryRemoveResources(resourceCostID, resourceCostAmount);
        }
        else
        {
            // On failure the slot carries the stock count read before the build attempt.
            var inventories =
                new List<NetworkInventorySlot> { new NetworkInventorySlot(resourceCostID, inventory, 0, info.playerSelectedHotBarIndex, 0) };

            playerChanges = inventories;

            return false;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetNumValidMachineIDs(NetworkBuildInfo info){
        // Counts the nonzero IDs among all but the last entry. Example: [7, 0, 9, 42] starts at 3,
        // drops one for the 0 and returns 2; an empty array gives -1.
        int machinesCount = info.machineIDs.Length-1;
        for(int i = 0; i < info.machineIDs.Length-1; i++){
            if(info.machineIDs[i] == 0){
                machinesCount--;
            }
        }
        return machinesCount; //don't count the parentGridCell/IslandUID
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ProcessOnHost(NetworkConnectionToClient sender, bool cheating, List<NetworkInventorySlot> changes)
    {
        // The given changes stay in place on success; on failure the delegated call replaces them
        // with the unchanged-count slot.
        playerChanges = changes;
        return ProcessOnHost((NetworkBuildInfo)GetInfo(), sender);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckForResources(NetworkedPlayer player, bool isHost, bool cheating, bool actuallyTake, List<NetworkInventorySlot> changes)
    {
        // The stored changes stay as given, because the four-argument CheckForResources does not
        // set playerChanges.
        playerChanges = changes;
        return CheckForResources(player, isHost, cheating, actuallyTake);
    }
}
