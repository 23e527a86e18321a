/*
 * Keeps two lists of transit batches for each cable, one for loaded batches and one for offloaded,
 * keyed by cable reference. Fetching returns the stored lists, or new empty ones for a cable with
 * none. Removal finds a batch by its index, deletes the last match, and drops the cable's entry
 * once its list is empty. Despawning only hides a batch's visuals.
 */
using System.Collections.Generic;

public static class TransitVisualsManager {
    public static readonly Dictionary<MachineInstanceRef<TransitCableInstance>, List<TransitBatchInstance>> loadedBatches = new Dictionary<MachineInstanceRef<TransitCableInstance>, List<TransitBatchInstance>>();
    public static readonly Dictionary<MachineInstanceRef<TransitCableInstance>, List<TransitBatchInstance>> offloadedBatches = new Dictionary<MachineInstanceRef<TransitCableInstance>, List<TransitBatchInstance>>();

    public static void FetchAndClearAllBatchesForCable(MachineInstanceRef<TransitCableInstance> cable, out List<TransitBatchInstance> loaded, out List<TransitBatchInstance> offloaded) {
        // A cable with no entry gets a new list that is not stored in the dictionary, so adding to
        // it does not register the cable.
        if (!loadedBatches.TryGetValue(cable, out loaded)) {
            loaded = new List<TransitBatchInstance>();
        }
        if (!offloadedBatches.TryGetValue(cable, out offloaded)) {
            offloaded = new List<TransitBatchInstance>();
        }
    }

    public static void TransitBatchDespawning(in TransitBatchInstance batch) {
        // The visuals are only deactivated, not destroyed.
        if (batch.visuals != null) {
            batch.visuals.gameObject.SetActive(false);
        }
    }

    public static void RemoveLoadedBatch(in TransitBatchInstance batch) {
        RemoveBatch(loadedBatches, in batch);
    }

    public static void RemoveOffloadedBatch(in TransitBatchInstance batch) {
        RemoveBatch(offloadedBatches, in batch);
    }

    private static void RemoveBatch(Dictionary<MachineInstanceRef<TransitCableInstance>, List<TransitBatchInstance>> batchesByCable, in TransitBatchInstance batch) {
        if (!batchesByCable.TryGetValue(batch.currentCable, out List<TransitBatchInstance> batches)) {
            return;
        }
        // The index is copied into a local because an in parameter cannot be used inside the
        // lambda below.
        int batchIndex = batch.index;
        // FindLastIndex means that when several entries share an index, only the last matching one
        // is removed.
        int found = batches.FindLastIndex(b => b.index == batchIndex);
        if (found >= 0) {
            batches.RemoveAt(found);
        }
        // Once a cable's list is empty, its entry is removed so the cable no longer appears in the
        // dictionary. This check also runs when no batch was found.
        if (batches.Count == 0) {
            batchesByCable.Remove(batch.currentCable);
        }
    }
}
