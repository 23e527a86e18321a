/*
 * Tracks hologram preview usage counts by index and lowers them on request.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineUsageBlueprint
{
    public List<int> hologramPreviewUsages = new List<int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveHologramPreviewUsages(int usageIndex, int count)
    {
        if (usageIndex < 0 || usageIndex >= hologramPreviewUsages.Count)
            return;
        // Out-of-range indexes are ignored and counts are clamped at zero: 3 minus 5 stores 0.
        hologramPreviewUsages[usageIndex] = Mathf.Max(0, hologramPreviewUsages[usageIndex] - count);
    }
}
