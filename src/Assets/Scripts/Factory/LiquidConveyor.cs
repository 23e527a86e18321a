using System.Runtime.CompilerServices;

/// <summary>
/// Static simulation update entry point that receives the time step dt.
/// </summary>
public static class LiquidConveyor
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdate(float dt)
    {
    }
}
