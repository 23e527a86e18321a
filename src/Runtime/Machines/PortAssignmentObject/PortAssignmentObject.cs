/// <summary>
/// Port status, port type and update-level enums. PortTypesUpdate is stored as a byte.
/// </summary>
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
    NumTypes,
    FACE_DIRECTION
}

public enum PortTypesUpdate : byte
{
    None,
    Partial,
    Full
}
