/// <summary>
/// Data for a synchronized machine placement: the machine's id.
/// </summary>
public struct ServerSynchronizedMachinePlaceData
{
    public int machineId;
}
