using System;

[Serializable]public struct PowerInfo
{
    public int powerNetwork;
    public bool hasConnection;
    public float powerSatisfaction;
    public float currentConsumptionKw;
    public float maxConsumptionKw;
    public MachineStatus status;
}
