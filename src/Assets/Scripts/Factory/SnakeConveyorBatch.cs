using System.Runtime.CompilerServices;

/// <summary>
/// Static per-step simulation entry point that receives the time step dt.
/// </summary>
public static class SnakeConveyorBatch
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdate(float dt)
    {
    }
}
