/*
 * Holds a static login flag that LogOut clears.
 */
using System.Runtime.CompilerServices;

public static class PlatformLogInOut
{
    public static bool isLoggedIn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LogOut()
    {
        isLoggedIn = false;
    }
}
