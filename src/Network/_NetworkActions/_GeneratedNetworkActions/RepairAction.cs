/*
 * Repairs a machine found by network id. Each peer sets a new durability built through
 * DurabilityModel.DecayDurability: the host in ProcessOnHost, other clients in
 * RepairInfo.ProcessOnClient with a notification, and the requester in HandleResponse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using Rewired;
using FMOD.Studio;
using UnityEngine.Events;
using FMODUnity;
[System.Serializable]
public class RepairAction : NetworkAction
{
    public RepairInfo info;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() {
        return this.info;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges() {
        return base.playerChanges;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleResponse(bool success) {
        // update local database Durability
        IMachine machine = IMachine.GetFromNetworkID(this.info.machineID);
        // Runs on the requester whatever the success flag says, and skips machines not found
        // locally.
        if (machine != null) {
            machine.SetDurability(new DurabilityModel(machine.GetDurability()).DecayDurability());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender) {
        // Always returns true; a missing host component or machine just means no change.
        bool ret = true;
        // The host step runs only where the shared map object also carries a NetworkMapSharedHost
        // component.
        if (NetworkMapSharedClient.Instance.TryGetComponent(out NetworkMapSharedHost host) && NetworkMapSharedClient.Instance.TryGetMachineForId(this.info.machineID, out IDurabilityMachine foundMachine)) {
            // update host database Durability
            foundMachine.SetDurability(new DurabilityModel(foundMachine.GetDurability()).DecayDurability());
            // safety: don't send repair response, as this is a client-only interaction. Serializing modified IMachine entities may decay their durability twice.
        }
        return ret;
    }

}
[System.Serializable]
public class RepairInfo : NetworkActionInfo {
    /// <summary>
    /// Network id used to find the machine on each peer.
    /// </summary>
    public uint machineID;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient() {
        // we don't care about hosts processing this check, they will send a response
        if (NetworkMapSharedClient.Instance.TryGetMachineForId(this.machineID, out IDurabilityMachine foundMachine)) {
            // simulate durability on this client
            foundMachine.SetDurability(new DurabilityModel(foundMachine.GetDurability()).DecayDurability());
            // The notification is shown only when the machine was found.
            GameApplication.instance.ResponseLoggingDoNotification("Repaired " + MachineUIRegistration.GetMachineName(foundMachine.transform), base.senderDisplayNameRichText);
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() {
        return string.Format("{0} {1} from {2}", new object[] {
            this.actionType,
            this.machineID,
            this.senderDisplayNameRichText, });
    }
}
