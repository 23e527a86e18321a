/*
 * Builds every pre-placed machine whose cell is still empty and that is not flagged for a scripted
 * sequence.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class TutorialMachinePlacer
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator PlaceStartingMachines()
    {
        // FindObjectsOfType returns only active objects. All of the work happens on the
        // coroutine's first step.
        foreach (PreBuiltMachine machine in Object.FindObjectsOfType<PreBuiltMachine>())
        {
            if (!machine.usedForPreScriptedSequence && !WorldGrid.inst.GetMachineInstanceRefAt(machine.pos).IsValid())
            {
                machine.BuildMe(false);
            }
        }
        yield break;
    }
}
