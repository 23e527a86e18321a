/// <summary>
/// Wraps a uint stream identifier.
/// </summary>
public struct StreamID
{
    public uint id;
}
