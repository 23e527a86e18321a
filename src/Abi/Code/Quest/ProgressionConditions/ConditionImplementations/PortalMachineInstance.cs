/// <summary>
/// A MachineInstance that also records a connection flag.
/// </summary>
public class PortalMachineInstance : MachineInstance
{
    public bool isConnected;
}
