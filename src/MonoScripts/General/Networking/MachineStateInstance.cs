/// <summary>
/// Holds one global flag controlling whether an owner may be removed.
/// </summary>
public static class MachineStateInstance
{
    public static bool allowRemoveOwner;
}
