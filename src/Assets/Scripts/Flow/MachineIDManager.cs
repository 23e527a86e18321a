/*
 * Restarts machine ID numbering at 1, and only when a MachineManager instance exists.
 */
using System.Runtime.CompilerServices;

public static class MachineIDManager
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ResetID()
    {
        if (MachineManager.instance != null)
        {
            MachineManager.instance.nextIdToUse = 1;
        }
    }
}
