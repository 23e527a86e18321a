/// <summary>
/// Holds one static integer, refreshControl, shared by every caller.
/// </summary>
public static class ControlRebindingDevice
{
    public static int refreshControl;
}
