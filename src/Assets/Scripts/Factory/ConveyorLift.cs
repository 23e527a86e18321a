using System.Runtime.CompilerServices;

/// <summary>
/// Static simulation update entry point taking the elapsed time step dt.
/// </summary>
public static class ConveyorLift
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdate(float dt)
    {
    }
}
