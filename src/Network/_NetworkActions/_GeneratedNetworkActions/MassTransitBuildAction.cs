/*
 * Host-checked request to build a mass transit machine, paid for from the player's cores. The
 * resource check and the host step order the cores the same way before handing them to
 * BuildMachineAction. Powered cores come first, by descending power, and then, when the build
 * needs power, unpowered ones by slot index. When the site lacks power the core list is emptied,
 * and on the host the machine at the site also runs its brown-out sequence.
 */
using Mirror;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using FMOD.Studio;
using UnityEngine.Events;
public class MassTransitBuildAction : BuildMachineAction {

    public MassTransitBuildInfo info;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges() {
        // With enough power every change is reported. Otherwise only the change with the lowest
        // currentPowerLevel is reported: ties keep the earliest, and an empty list yields one
        // default slot.
        if (IMachine.IsWithinMachinePowerability(this.info.worldPos, this.playerChanges) > 0) {
            return this.playerChanges;
        }
        NetworkInventorySlot? changeLowestPower = null;
        this.playerChanges.ForEach(change => {
            if (changeLowestPower == null || change.currentPowerLevel < changeLowestPower.Value.currentPowerLevel) {
                changeLowestPower = change;
            }
        });
        return new List<NetworkInventorySlot>() { changeLowestPower.GetValueOrDefault() };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() {
        return this.info;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CheckForResources(NetworkedPlayer player, bool isHost, bool cheating, bool actuallyTake = false) {
        if (info.needsPowerToBuild) {
            // Cores needed: with canSplit, half the quantity rounded up (Quantity 5 gives 3);
            // otherwise 1. A powerability result below that clears all changes.
            int numToTake = info.canSplit ? Mathf.CeilToInt((float)this.info.Quantity / 2f) : 1;
            if (IMachine.IsWithinMachinePowerability(info.worldPos, this.playerChanges) < numToTake) {
                this.playerChanges = new List<NetworkInventorySlot>();
            }
        }
        /* trigger as many powered cores as possible first */
        var cores = this.playerChanges
            .Where(s => s.currentPowerLevel > 0)
            .OrderByDescending(s => s.currentPowerLevel)
            .ToList();

        /* take remainder from unpowered cores */
        if (info.needsPowerToBuild) {
            var unpowered = this.playerChanges
                .Where(s => s.currentPowerLevel == 0)
                .OrderBy(s => s.slotIndex)
                .ToList();

            // Without needsPowerToBuild, unpowered cores are left out of the list entirely.
            cores.AddRange(unpowered);
        }


        return base.CheckForResources(player, isHost, cheating, false, cores);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender) {
        if (this.info.needsPowerToBuild) {
            // Here the threshold is zero, unlike the numToTake check in CheckForResources.
            if (IMachine.IsWithinMachinePowerability(this.info.worldPos, this.playerChanges) <= 0) {
                this.info.worldPos.GetSimMachineAtPosition().BrownOutSequence();
                this.playerChanges = new List<NetworkInventorySlot>();
            }
        }

        /* trigger as many powered cores as possible first */
        var cores = this.playerChanges
            .Where(s => s.currentPowerLevel > 0)
            .OrderByDescending(s => s.currentPowerLevel)
            .ToList();

        /* take remainder from unpowered cores */
        if (info.needsPowerToBuild) {
            var unpowered = this.playerChanges
                .Where(s => s.currentPowerLevel == 0)
                .OrderBy(s => s.slotIndex)
                .ToList();

            cores.AddRange(unpowered);
        }

        // The base receives the reordered list, not playerChanges itself.
        return base.ProcessOnHost(sender, false, cores);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleResponse(bool success) {
        // shard is only removed when the build succeeds
        // it is refunded as part of ResponseMachineBuild
        // because the shard has already been removed, need to account for placement when refunding already triggered shards
        if (!success) {
            this.playerChanges.ForEach(change => {
                if (change.currentPowerLevel > 0) {
                    change.resID = 0;
                    change.quantity = 0;
                }
            });
        }
    }
}
