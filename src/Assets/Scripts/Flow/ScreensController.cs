using System.Runtime.CompilerServices;

/// <summary>
/// Holds one static RefreshMainMenu entry point that takes no arguments.
/// </summary>
public static class ScreensController
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RefreshMainMenu()
    {
    }
}
