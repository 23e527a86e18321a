using System.Collections;
using System.Runtime.CompilerServices;

public static class TutorialMachinePlacer
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator PlaceStartingMachines()
    {
        yield break;
    }
}
