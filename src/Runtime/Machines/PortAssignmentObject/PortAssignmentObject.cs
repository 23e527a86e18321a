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
    FOOTPRINT,
    VOXEL,
    MAP_BOUNDARY,
    LOAD,
    CHUNK_LOAD,
    FACE_DIRECTION,
    RUINS_DEACTIVATION,
    WORLD_BOUNDS
}

public enum PortTypesUpdate : byte
{
    None,
    Partial,
    Full
}
