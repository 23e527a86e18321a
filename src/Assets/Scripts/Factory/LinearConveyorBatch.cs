using System.Runtime.CompilerServices;

/// <summary>
/// Static per-step simulation entry point, given the elapsed time dt.
/// </summary>
public static class LinearConveyorBatch
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdate(float dt)
    {
    }
}
