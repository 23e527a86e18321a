public partial struct AxlePortConnection
{
    /// <summary>
    /// Machine references for the connection; port index, position and direction are declared in
    /// the other partial declaration.
    /// </summary>
    public GenericMachineInstanceRef connectedMachine;
    public GenericMachineInstanceRef machineReference;
}
