public enum PortStatus
{
    Closed,
    Input,
    Output,
    Hidden,
}

public enum PortType
{
    None,
    Inserter,
    Conveyor,
    HighVoltage,
    Axle,
    NumTypes
}

public enum PortTypesUpdate : byte
{
    None,
    Partial,
    Full
}
