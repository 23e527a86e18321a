using System.Runtime.CompilerServices;

/// <summary>
/// Holds a single static ClearStatics entry point with no arguments.
/// </summary>
public static class SingleActionProcessor
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearStatics()
    {
    }
}
