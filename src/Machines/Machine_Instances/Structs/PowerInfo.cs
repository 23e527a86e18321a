/*
 * Serializable per-machine power record: network id, connection, satisfaction, consumption and
 * supply values, stored charge and status, with a per-update reset and a derived powered state.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]public struct PowerInfo
{
    public int powerNetwork;
    public bool hasConnection;
    public float powerSatisfaction;
    public float currentConsumptionKw;
    public float maxConsumptionKw;
    public MachineStatus status;
    public float maxSupply;
    public bool reqIsInfinite;
    public bool hasUpdated;
    public bool isActive;
    public float energyCapMultiplier;
    public bool hasOnSiteSupply;
    public float curStored;
    public PowerOrientationEnum powerOrientation;
    public bool powerSink;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetAfterMachineUpdate()
    {
        // Clears only the update and active flags; every other power value carries over to the
        // next update.
        hasUpdated = false;
        isActive = false;
    }

    public MachinePowerState curPowerStatus {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => hasConnection && powerSatisfaction > 0f ? MachinePowerState.Powered : MachinePowerState.Unpowered;
    }
}
