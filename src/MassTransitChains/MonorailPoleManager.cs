/*
 * Rebuilds collider entries for monorail poles whose collider flag is set. Each entry becomes a
 * cylinder scaled by the pole's height. It is stored either in the slot already mapped to the
 * instance id or in a slot taken from a free list that grows when it runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonorailPoleMachineList : MachineInstanceList<TransitPoleInstance, TransitPoleDefinition> {
    public static readonly Matrix4x4 ZERO_MATRIX = Matrix4x4.zero;

    /// <summary>
    /// Index i matches machineRefs[i]; a value of -1 means no pending update.
    /// </summary>
    public List<int> _tempCollUpdateFlags;

    public int minHeight;

    public override void UpdateMachineColliderChanges() {
        base.UpdateMachineColliderChanges();
        Vector3 basePos = GetWorldspaceBaseOrigin();
        lock (instanceReferences) {
            int arSize = _tempCollUpdateFlags.Count;
            for (int i = 0; i < arSize; i++) {
                if (_tempCollUpdateFlags[i] > -1) {
                    MachineInstanceRef<TransitPoleInstance> refForAction = machineRefs[i];
                    // The position is taken relative to the list's world origin, and the Y scale
                    // is the pole's height.
                    ColliderEntryInfo poleCollInfo = new ColliderEntryInfo() {
                        shape = ColliderShape.CYLINDER,
                        localMatrix = Matrix4x4.TRS(refForAction.Get().area.WorldPos(in basePos) - GetWorldspaceBaseOrigin(), Quaternion.identity, new Vector3(1f, refForAction.Get().myHeight, 1f))
                    };
                    poleCollInfo.localMatrix = poleCollInfo.localMatrix * refForAction.Get().area.containingGridSpace.GetToWorldMatrix();
                    // The flag is reset before the hasCollider check, so poles without a collider
                    // are also marked done.
                    _tempCollUpdateFlags[i] = -1;
                    if (refForAction.Get().hasCollider) {
                        // Find if there was an oldIndex (if the key exists in the dictionary already) and if so, update value
                        uint oldIndex;
                        // An instance that already holds a slot has that slot overwritten in
                        // place.
                        if (machineIDToColliderListIndex.TryGetValue(refForAction.instanceId, out oldIndex)) {
                            if (oldIndex < _colliderUpdateFlags.Length) {
                                _colliderUpdateFlags[oldIndex] = poleCollInfo;
                            }
                        } else {
                            // some bounds checks
                            if (_freeInstanceCollIds.Count <= 0) {
                                // With no free slots, the flag array and the index cache grow by
                                // the same step. The free list is then refilled from
                                // instancesUsedCollCount up to the new last index.
                                GrowFlagArray(ref _colliderUpdateFlags, 5578);
                                GrowColliderListIndexCache(ref machineIDToColliderListIndex, 5578);
                                CoreUtils.GenerateRange(_freeInstanceCollIds, instancesUsedCollCount, _colliderUpdateFlags.Length - 1);
                            }
                            // Slots are taken from the end of the free list.
                            int instanceCollId = _freeInstanceCollIds[_freeInstanceCollIds.Count - 1];
                            _freeInstanceCollIds.RemoveAt(_freeInstanceCollIds.Count - 1);
                            machineIDToColliderListIndex[refForAction.instanceId] = (uint)instanceCollId;
                            _colliderUpdateFlags[instanceCollId] = poleCollInfo;

                            // instancesUsedCollCount stays one past the highest slot used: taking
                            // slot 9 while it is 7 raises it to 10.
                            if ((instanceCollId + 1) > instancesUsedCollCount) {
                                instancesUsedCollCount = (uint)(instanceCollId + 1);
                            }
                        }
                    }
                }
            }
        }
    }
}
