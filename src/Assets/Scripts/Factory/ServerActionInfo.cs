/// <summary>
/// Records how the server received an action: whether it was forced, its sim manager, timing,
/// enable bits and a cheat pack. processAtRealtime is sized from playerIndex at construction, so
/// playerIndex 3 gives 4 entries.
/// </summary>
public class ServerActionInfo
{
    public bool forcedAction;
    public FactorySimManager simManager;
    public double realtimeReceived;
    public double[] processAtRealtime;
    public uint enableActionBits;
    public PlayerCheats.PackedCheatData actionPack;

    public ServerActionInfo(bool forcedAction, FactorySimManager simManager)
    {
        this.forcedAction = forcedAction;
        this.simManager = simManager;
        processAtRealtime = new double[GeneralSimManager.playerIndex + 1];
    }
}
