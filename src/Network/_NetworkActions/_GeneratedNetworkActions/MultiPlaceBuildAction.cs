/*
 * Host-checked request to place several machines at once, with the same core handling as the other
 * build actions. On an unpowered site the machine there browns out and no cores are spent.
 * Otherwise powered cores go first by descending power, followed by unpowered ones by slot index
 * when power is needed.
 */
using Mirror;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using FMOD.Studio;
using UnityEngine.Events;
public class MultiPlaceBuildAction : BuildMachineAction {

    public MultiPlaceBuildInfo info;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges() {
        // With power available all changes are reported; otherwise only the lowest-power change
        // is, or one default slot if the list is empty.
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
    public override bool ProcessOnHost(NetworkConnectionToClient sender) {
        if (this.info.needsPowerToBuild) {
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

            // The combined order is the order in which the base sees the cores.
            cores.AddRange(unpowered);
        }

        return base.ProcessOnHost(sender, false, cores);
    }
}
