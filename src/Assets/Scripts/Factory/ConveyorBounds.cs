using System.Runtime.CompilerServices;

/// <summary>
/// Static simulation update entry point that takes the elapsed time step dt.
/// </summary>
public static class ConveyorBounds
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdate(float dt)
    {
    }
}
