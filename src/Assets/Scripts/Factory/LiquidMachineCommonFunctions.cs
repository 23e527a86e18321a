using System.Runtime.CompilerServices;

/// <summary>
/// Static SimUpdateAll entry point that takes the elapsed time step dt.
/// </summary>
public static class LiquidMachineCommonFunctions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimUpdateAll(float dt)
    {
    }
}
