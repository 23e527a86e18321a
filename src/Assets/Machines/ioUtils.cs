/*
 * Turns inventory contents into physical objects, one instance of the resource's conveyor prefab
 * for each unit in each slot. All instances share the given position and rotation, and each gets a
 * Rigidbody if its prefab lacks one. The caller receives every created object in the list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ioUtils {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<GameObject> SpawnInventoriesLog(Inventory[] inventories, Quaternion rotation, Vector3 position) {
        var spawned = new List<GameObject>();
        foreach (Inventory inv in inventories) {
            // Empty inventories are skipped before any slot is read.
            if (inv.isEmpty) {
                continue;
            }
            for (int i = 0; i < inv.numSlots; ++i) {
                ResourceStack stack = inv.myStacks[i];
                if (stack.count <= 0) {
                    continue;
                }
                ResourceInfo info = SaveState.GetResInfoFromId(stack.id);
                // A stack whose id has no info or no prefab is skipped silently, so the list can
                // hold fewer objects than the total unit count.
                if (info == null || info.rawConveyorResourcePrefab == null) {
                    continue;
                }
                // A stack of 3 yields three separate instances stacked at the same point.
                for (int j = 0; j < stack.count; ++j) {
                    GameObject obj = Object.Instantiate(info.rawConveyorResourcePrefab, position, rotation);
                    if (obj.GetComponent<Rigidbody>() == null) {
                        obj.AddComponent<Rigidbody>();
                    }
                    spawned.Add(obj);
                }
            }
        }
        return spawned;
    }
}
