/*
 * Keeps a static list of transit batches copied from SaveState's pending batches.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class TransitManager
{
    public static readonly List<TransitDepotDefinition.BatchSaveData> loadedBatches = new List<TransitDepotDefinition.BatchSaveData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadAllFromSave(SaveState save)
    {
        // The list is cleared first, so repeated loads replace the batches instead of adding to
        // them. A null pending list leaves it empty.
        loadedBatches.Clear();
        if (SaveState.pendingTransitBatches != null)
        {
            loadedBatches.AddRange(SaveState.pendingTransitBatches);
        }
    }
}
