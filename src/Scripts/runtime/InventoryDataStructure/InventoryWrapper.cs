/*
 * Wraps an Inventory value with UI hooks. Because myInv is a struct field, calls through it change
 * the wrapper's own copy, and most methods forward to it. OnAddedResource and OnRemovedResource,
 * which Inventory calls through myWrapper, both end in RefreshUI, which is empty here and virtual
 * for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class InventoryWrapper {

    public Inventory myInv;
    public int numRows;

    /// <summary>
    /// Rows come from numRows and columns from ceil(slots / rows): 16 slots in 3 rows give 6
    /// columns. Zero slots give 0 by 0.
    /// </summary>
    public Vector2Int tableDimensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get {
            int rows = myInv.numSlots > 0 ? numRows : 0;
            int columns = rows > 0 ? Mathf.CeilToInt((float)myInv.numSlots / (float)rows) : 0;
            return new Vector2Int(columns, rows);
        }
    }

    public HashSet<int> _previouslyEquippedResources;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitWithDefaultSettings() {
        if (myInv.numSlots == 0) {
            myInv.numSlots = 16;
        }
        numRows = 3;
        myInv.numConsolidatedSlots = 16;
        myInv.InitData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNumEncumberedSlots() {
        return myInv.numConsolidatedSlots;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void OnAddedResource(int resId) {
        RefreshUI();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void OnRemovedResource(int resId) {
        RefreshUI();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RefreshUI() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResources(ResourceInfo info, int count) {
        return myInv.HasResources(info, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResources(int resId, int count, List<NetworkInventorySlot> deltas = null) {
        return myInv.HasResources(resId, count, deltas);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetResourceCount(int resId, bool useRemappedInfo = false) {
        return myInv.GetResourceCount(resId, useRemappedInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetResourceCount(ResourceInfo info, bool useRemappedInfo = false) {
        return myInv.GetResourceCount(info, useRemappedInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int TryRemoveResources(int resId, int count) {
        return myInv.TryRemoveResources(resId, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int TryRemoveResources(ResourceInfo info, int count) {
        return TryRemoveResources(info.uniqueId, count);
    }

    /// <summary>
    /// A zero count or id 0 always fits; otherwise the id is remapped to its default before the
    /// inventory check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddResources(int resId, int numToAdd, List<NetworkInventorySlot> deltas = null) {
        if (resId == 0 || numToAdd <= 0) return true;

        int remapped = AllResources.instance.RemapToDefault(resId);

        return myInv.CanAddResources(remapped, numToAdd, deltas);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, int count) {
        // A zero id or count counts as success without touching slots.
        if (resId == 0 || count <= 0) return true;
        return myInv.AddResources(resId, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(ResourceInfo info, int count) {
        return myInv.AddResources(info, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAnyOfResource(int resId) {
        return myInv.HasAnyOfResource(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAnyOfResource(ResourceInfo info) {
        return myInv.HasAnyOfResource(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceInfo> GetAllResourceTypes() {
        return myInv.GetAllResourceTypes();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReadFromSave(in SaveState.PlayerSaveInfo saveInfo) {
        myInv.ReadFromSave(saveInfo.inventory);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToSave(ref SaveState.PlayerSaveInfo saveInfo) {
        saveInfo.inventory = myInv.WriteToSave();
    }

    /// <summary>
    /// The UI refresh runs before the recount, so it sees sorted stacks with the old consolidated
    /// count.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SortAndConsolidate() {
        myInv.SortAndConsolidate();
        RefreshUI();
        myInv.UpdateConsolidatedNumSlots();
    }

    /// <summary>
    /// Returns how many were stored. Unless allowPartialAdd is set, nothing is added when the full
    /// count would not fit; with it, 10 offered and room for 6 stores 6 and returns 6.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int StoreResource(ResourceInfo info, int count, bool allowPartialAdd = false) {
        if (info == null || count <= 0) return 0;
        if (!allowPartialAdd && !CanAddResources(info.uniqueId, count)) return 0;
        myInv.AddResources(info.uniqueId, out int remainingCount, count);
        return count - remainingCount;
    }
}
