/*
 * Deactivates a tech-tree unlock by id through MachineManager's tech tree state, whose return
 * value becomes the action's success. Non-host clients repeat the call through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class DeactivateTechInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DeactivateTechInfo() { }

    public int unlockID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        DeactivateTech();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool DeactivateTech()
    {
        return MachineManager.instance.techTreeState.DeactivateTech(unlockID);
    }
}
