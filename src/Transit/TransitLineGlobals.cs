/// <summary>
/// A LINE_LAYER constant, and the transit cable definition fetched from MachineManager's list on
/// each read.
/// </summary>
public static class TransitLineGlobals {
    public const int LINE_LAYER = 1;

    public static TransitCableDefinition TransitCableDefinition => MachineManager.instance.GetMachineList<TransitCableInstance, TransitCableDefinition>(MachineTypeEnum.TransitCable).myDef;
}
