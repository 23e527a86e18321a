/*
 * Opens a resource gate by id once it holds its required resources. The host reaches CompleteGate
 * through CompleteResourceGateAction, and other clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class CompleteResourceGateInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CompleteResourceGateInfo() { }

    public uint machineId;

    public int unlockLevel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        CompleteGate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CompleteGate()
    {
        // Fails for an unknown id or a machine that is not a resource gate.
        if (!MachineManager.instance.GetRefFromId(machineId, out MachineInstanceRef<ResourceGateInstance> gate) || gate.typeIndex != MachineTypeEnum.ResourceGate)
        {
            return false;
        }
        // Binding by ref keeps the check and the upgrade on the stored gate instance rather than a
        // copy.
        ref ResourceGateInstance inst = ref gate.Get();
        // Without the required resources the gate is left unchanged and false is returned.
        if (!inst.CheckForRequiredResources())
        {
            return false;
        }
        inst.ProcessUpgrade();
        return true;
    }
}
