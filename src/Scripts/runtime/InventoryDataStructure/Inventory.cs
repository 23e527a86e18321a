/*
 * Stores resources in slots, kept as a struct holding an array of ResourceStack slots plus sizing
 * settings. Adds go through AddResourcesWithGrouping, AddResourcesToSlotHelper, AddForInventory
 * and AddInternal, topping up stacks of the same id before empty slots. Removals go through
 * RemoveResourcesFromSlotHelper, which resets a slot it empties. Paths that change contents notify
 * the optional InventoryWrapper for UI refresh. numConsolidatedSlots must be recomputed by
 * UpdateConsolidatedNumSlots for RemoveTopResourceStack to search the right range. Many lookups
 * first remap ids through AllResources when custom resources are in use, and Can/Has queries walk
 * the slots without changing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Inventory is a struct: assigning it copies the fields, but copies share the same myStacks and
/// customSlotOverrides arrays. Slot changes therefore show in every copy, while changes to numSlots
/// or maxStackSize do not.
/// </summary>
[Serializable]
public struct Inventory {

    /// <summary>
    /// Slot count used by most loops; some methods walk myStacks.Length instead, so both are
    /// expected to match.
    /// </summary>
    public int numSlots;
    /// <summary>
    /// Index one past the last slot with a count of at least 1, as set by
    /// UpdateConsolidatedNumSlots; RemoveTopResourceStack only looks below it.
    /// </summary>
    public int numConsolidatedSlots;
    /// <summary>
    /// Gates SetCustomStackSizeForSlot and GetSlotInfo (PerSlotOverride), SetFixedMaxStackSize
    /// (FixedOverride) and override allocation in InitData.
    /// </summary>
    public SlotSizeSettings slotSizeMode;
    /// <summary>
    /// Per-slot limit used by CanAddResources, ValidateAddResource, SetFixedMaxStackSize and
    /// ResourceCapacity; AddInternal caps stacks at 255 or the network maximum instead.
    /// </summary>
    public int maxStackSize;
    /// <summary>
    /// One value per slot in PerSlotOverride mode; GetSlotInfo reports a zero entry as true.
    /// </summary>
    public int[] customSlotOverrides;
    public ResourceStack[] myStacks;
    public bool isPlayer;
    public bool isInputInventory;
    public bool hasInifiniteReource;
    public bool hasOnlyOneResource;
    [NonSerialized] public ResourceInfo resInfo;
    public static Inventory nullInventory;
    /// <summary>
    /// Optional UI hook; the add and remove paths check it for null before notifying.
    /// </summary>
    [NonSerialized] public InventoryWrapper myWrapper;

    public enum SlotSizeSettings {
        Default,
        FixedOverride,
        PerSlotOverride,
    }

    /// <summary>
    /// Describes structure, not contents: true when there is no slot array or numSlots is zero or
    /// less. IsEmpty() is the contents check.
    /// </summary>
    public bool isEmpty
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get {
            return myStacks == null || numSlots <= 0;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReadFromSave(in SaveState.InventorySaveInfo saveInfo) {
        if (saveInfo.count <= 0) {
            return;
        }
        numSlots = saveInfo.count;
        numConsolidatedSlots = saveInfo.numConsolidatedSlots;
        slotSizeMode = saveInfo.slotSizeMode;
        if (saveInfo.customSlotOverrides != null) {
            customSlotOverrides = new int[saveInfo.customSlotOverrides.Count];
            for (int i = 0; i < saveInfo.customSlotOverrides.Count; i++) {
                customSlotOverrides[i] = saveInfo.customSlotOverrides[i];
            }
        }
        myStacks = new ResourceStack[numSlots];
        maxStackSize = saveInfo.maxStackSize;
        for (int i = 0; i < numSlots; i++) {
            myStacks[i].count = saveInfo.itemCounts[i];
            myStacks[i].id = saveInfo.itemDatas[i];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCustomStackSizeForSlot(int slotNum, int newSlotSetSize) {
        if (slotNum < 0 || slotNum >= numSlots || slotSizeMode != SlotSizeSettings.PerSlotOverride) {
            return;
        }
        customSlotOverrides[slotNum] = newSlotSetSize;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReadFromSaveWithoutClear(in SaveState.InventorySaveInfo saveInfo) {
        if (saveInfo.count <= 0) {
            return;
        }
        int min = Mathf.Min(saveInfo.count, myStacks.Length);
        for (int i = 0; i < min; i++) {
            if (saveInfo.itemCounts[i] > myStacks[i].count) {
                myStacks[i].count = saveInfo.itemCounts[i];
                myStacks[i].id = saveInfo.itemDatas[i];
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SaveState.InventorySaveInfo WriteToSave() {
        SaveState.InventorySaveInfo inventorySaveInfo = new SaveState.InventorySaveInfo();
        inventorySaveInfo.count = numSlots;
        inventorySaveInfo.numConsolidatedSlots = numConsolidatedSlots;
        inventorySaveInfo.slotSizeMode = slotSizeMode;
        inventorySaveInfo.maxStackSize = maxStackSize;
        inventorySaveInfo.itemCounts = new int[numSlots];
        inventorySaveInfo.itemDatas = new int[numSlots];
        for (int i = 0; i < numSlots; i++) {
            inventorySaveInfo.itemCounts[i] = myStacks[i].count;
            inventorySaveInfo.itemDatas[i] = myStacks[i].id;
        }
        if (customSlotOverrides != null)
        {
            inventorySaveInfo.customSlotOverrides = new List<int>();
            for (int i = 0; i < customSlotOverrides.Length; i++)
            {
                inventorySaveInfo.customSlotOverrides.Add(customSlotOverrides[i]);
            }
        }
        return inventorySaveInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(ref Inventory inv) {
        numSlots = inv.numSlots;
        numConsolidatedSlots = inv.numConsolidatedSlots;
        slotSizeMode = inv.slotSizeMode;
        customSlotOverrides = inv.customSlotOverrides;
        myStacks = inv.myStacks;
        maxStackSize = inv.maxStackSize;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitData() {
        numSlots = (numSlots <= 0) ? 4 : numSlots;
        maxStackSize = (maxStackSize <= 0) ? 64 : maxStackSize;
        myStacks = new ResourceStack[numSlots];
        if (slotSizeMode == SlotSizeSettings.PerSlotOverride) { 
            customSlotOverrides = new int[myStacks.Length];
            for (int i = 0; i < customSlotOverrides.Length; i++) {
                if (i < numSlots) {
                    customSlotOverrides[i] = maxStackSize;
                } else {
                    customSlotOverrides[i] = 0;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFixedMaxStackSize(int newStackSize) {
        if (slotSizeMode != SlotSizeSettings.FixedOverride) {
            return;
        }
        maxStackSize = newStackSize;
        for (int i = 0; i < myStacks.Length; i++) {
            if (AllResources.instance.GetResource(myStacks[i].id).maxStackCount > 1) {
                myStacks[i].count = Mathf.Min(myStacks[i].count, maxStackSize);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateConsolidatedNumSlots() {
        if (myStacks == null) return;

        numConsolidatedSlots = myStacks.Length;
        for (var i = myStacks.Length; i-- > 0; ) {//Loop backwards
            if (myStacks[i].count < 1) {
                numConsolidatedSlots = i;
            } else { 
                break;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SortAndConsolidate() {
        if (myStacks == null) return;

        Array.Sort(myStacks, (a, b) => a.isEmpty != b.isEmpty ? a.isEmpty.CompareTo(b.isEmpty) : a.id.CompareTo(b.id));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ConsolidateEmptySpace() {
        if (myStacks == null) return 0;

        // Sort the stack.
        SortAndConsolidate();
        UpdateConsolidatedNumSlots();

        if (myWrapper != null) myWrapper.RefreshUI();
        return numConsolidatedSlots;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResourcesToPreexistingSlots(int resId, out int remainingCount, int count = 1, bool autoEquip = true) {
        if (myStacks == null) {
            remainingCount = count;
            return false;
        }
        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }
        bool addedResource = false;
        for (int i = 0; i < numSlots; ++i) {
            if (count > 0 && myStacks[i].id == resId) {
                AddResourcesToSlotHelper(resId, i, out count, ref addedResource, count);
            }
        }

        remainingCount = count;

        return addedResource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResourcesWithGrouping(int resId, out int remainingCount, int count = 1, bool autoEquip = true, bool allowUnassigned = true) {
        if (myStacks == null) {
            remainingCount = count;
            return false;
        }
        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }
        bool addedResource = false;
        for (int i = 0; i < numSlots; ++i) {
            if(count > 0 && myStacks[i].id == resId) { 
                AddResourcesToSlotHelper(resId, i, out count, ref addedResource, count);
            }
        }
        for (int i = 0; i < numSlots; ++i) {
            if (count > 0 && myStacks[i].isEmpty) {
                AddResourcesToSlotHelper(resId, i, out count, ref addedResource, count);
            }
        }

        remainingCount = count;

        return addedResource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExpandInventoryForPlayer() {
        ResourceStack[] stacks = myStacks;

        numSlots = Mathf.RoundToInt((float)numSlots * 1.3f);
        while (numSlots % 4 != 0) {
            numSlots--;
        }
        InitData();
        Array.Copy(stacks, myStacks, stacks.Length);

        Player.instance.inventory.myInv.UpdateConsolidatedNumSlots();
        Player.instance.inventory.myInv.myWrapper.RefreshUI();
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnsureMinNumberOfSlotsForPlayer(int minNumberOfSlotsToShow) {
        if (numConsolidatedSlots < minNumberOfSlotsToShow) {
            var totalCounts = new Dictionary<int, int>();
            if (myStacks != null) {
                for (int i = 0; i < myStacks.Length; i++) {
                    ResourceStack resourceStack = myStacks[i];
                    if (resourceStack.id > 0 && resourceStack.count > 0) {
                        if (totalCounts.ContainsKey(resourceStack.id)) {
                            totalCounts[resourceStack.id] += resourceStack.count;
                        } else {
                            totalCounts[resourceStack.id] = resourceStack.count;
                        }
                    }
                }
            }
            var resourceIds = totalCounts.Keys.ToList();
            resourceIds.Sort((x, y) => totalCounts[y] - totalCounts[x]);
            int remainder = minNumberOfSlotsToShow % 4;
            if (remainder > 0) {
                minNumberOfSlotsToShow += 4 - remainder;
            }
            numSlots = minNumberOfSlotsToShow;
            InitData();
            foreach (var resId in resourceIds) {
                AddResources(resId, out _, totalCounts[resId]);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(ResourceInfo info, int count = 1, bool autoEquip = true) {
        if (myStacks == null) return false;

        bool addedResource = AddResources(info.uniqueId, count);

        return addedResource;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, int count = 1, bool autoEquip = true) {
        if (myStacks == null) return false;

        bool addedResource = AddResources(resId, out int _, count);

        return addedResource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainingCount, int count = 1, bool autoEquip = true, bool allowUnassigned = true) {
        if (myStacks == null) {
            remainingCount = count;
            return false;
        }

        bool addedResource = AddResourcesWithGrouping(resId, out remainingCount, count, autoEquip, allowUnassigned);

        return addedResource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResourcesToSlot(int resId, int index, out int remainingCount, int count, bool autoEquip = true) {
        if (myStacks == null || index < 0 || index >= myStacks.Length) {
            Debug.LogError("AddResourcesToSlot(" + resId + "," + index + "," + count + ") failed, vars are invalid");
            remainingCount = count;
            return false;
        }

        bool addedResource = false;
        AddResourcesToSlotHelper(resId, index, out remainingCount, ref addedResource, count);

        return addedResource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleAddResources(int resId) {
        if (myWrapper != null) myWrapper.OnAddedResource(resId);
        if (isPlayer) {
            HUD.instance.UpdateInventoryBar();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddResourcesToSlotHelper(int resId, int index, out int remainingCount, ref bool addedResource, int count) {
        int overflow = AddForInventory(count, resId, index); // try to add as many resources to the slot as possible

        if (overflow < count) {// A resource was added to a stack in the inventory
            addedResource = true;
            remainingCount = overflow;
            HandleAddResources(resId);
            return;
        }
        remainingCount = overflow;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AddForInventory(int numResources, int resType, int index) {
        if (resType == 0) { return numResources; }
        if (AllResources.instance.IsUsingCustomResources) {
            resType = AllResources.instance.RemapToDefault(resType);
        }
        if (index < 0) {
            for (int i = 0; i < myStacks.Length; i++) {
                if (GameController.IsReadOnly) break;
                if (numResources > 0) {
                    if (myStacks[i].id == resType) {
                        numResources = AddInternal(numResources, ref myStacks[i]); //try to add to a stack that already has the resource
                    }
                } else {
                    break;
                }
            }
            for (int i = 0; i < myStacks.Length; i++) {
                if (GameController.IsReadOnly) break;
                if (numResources > 0) {
                    if (myStacks[i].isEmpty) {
                        myStacks[i].id = resType;
                        numResources = AddInternal(numResources, ref myStacks[i]); //now fill empty stacks
                    }
                } else {
                    break;
                }
            }
            return numResources;
        } else {
            if (!myStacks[index].isEmpty && myStacks[index].id != resType) {
                return numResources;
            }
            myStacks[index].id = resType;
            return AddInternal(numResources, ref myStacks[index]);
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int AddInternal(int numResources, ref ResourceStack stack) {
        int max = GameController.IsMultiplayer ? NetworkResourceData.GetNetworkMaxSlotCount() : 255;

        int canAdd = max - stack.count;
        int toAdd = Mathf.Min(numResources, canAdd);

        stack.count += toAdd;
        numResources -= toAdd;
        return numResources;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceStack RemoveTopResourceStack(SlotTransferMode mode = SlotTransferMode.Single) {
        for (int i = 0; i < numConsolidatedSlots; ++i) {
            if (!myStacks[i].isEmpty) {
                // For extreme chests it might make more sense to take from the first slot with something available rather than the first remaining slot.
                return RemoveResourcesFromSlot(i, mode);
            }
        }
        return new ResourceStack();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool RemoveResourcesFromSlot(out ResourceStack stack, int index, out int remainder, int count, bool suppressErrors = false) {
        stack = new ResourceStack { id = 0, count = 0 };
        if (myStacks == null) {
            remainder = count;
            return false;
        }
        if (index < 0 || index >= myStacks.Length || count < 1) {
            if(!suppressErrors)
                Debug.LogWarning($"RemoveResourcesFromSlot({index},{count}) failed, invalid inventory slot provided.");
            remainder = count;
            return false;
        }

        var countTaken = RemoveResourcesFromSlotHelper(index, count, out int type);

        if (countTaken > 0) {
            remainder = count - countTaken;
            stack = ResourceStack.CreateSimpleStack(type, countTaken);
            
            if (myWrapper != null) myWrapper.OnRemovedResource(type);
            return true;
        } else {
            remainder = count;
            return false;
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RemoveResourcesFromSlot(int index, out int remainder, int count, bool suppressErrors = false) {
        var countTaken = RemoveResourcesFromSlotHelper(index, count, out int type);

        if (countTaken > 0) {
            remainder = count - countTaken;
            
            if (myWrapper != null) myWrapper.OnRemovedResource(type);
            return countTaken;
        } else {
            remainder = count;
            return 0;
        }
    }

    // returns {prev Type, countTaken}
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceStack RemoveResourcesFromSlot(int index, SlotTransferMode mode = SlotTransferMode.Single) {
        if (myStacks == null) {
            return new ResourceStack();
        }
        if (index < 0 || index >= myStacks.Length) {
            Debug.LogError("RemoveResourcesFromSlot("+index+","+mode+") failed, invalid inventory slot provided.");
            return new ResourceStack();
        }

        var prevType = myStacks[index].id;
        var toRemove = mode == SlotTransferMode.Single ? 1 : (mode == SlotTransferMode.All ? myStacks[index].count : (int)Mathf.Ceil((float)myStacks[index].count / (float)2));
        var countTaken = RemoveResourcesFromSlotHelper(index, toRemove, out _);

        if (countTaken > 0) {
            if (myWrapper != null) myWrapper.OnRemovedResource(prevType);
            return ResourceStack.CreateSimpleStack(prevType, countTaken);
        } else {
            return new ResourceStack();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceStack GetItem(int index) {
        return myStacks[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrRemoveResourcesFromStack(int index, int delta) {
        if (delta < 0) {
            RemoveResourcesFromSlot(index, -delta);
        } else {
            AddForInventory(delta, myStacks[index].id, index);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceStack RemoveResourcesFromSlot(int index, int count) {
        RemoveResourcesFromSlot(out var stack, index, out _, count);
        return stack;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RemoveResourcesFromSlotHelper(int index, int count, out int typeTaken) {
        int countTaken = Mathf.Min(count, myStacks[index].count);
        typeTaken = myStacks[index].id;

        if (countTaken == myStacks[index].count) {
            myStacks[index] = new ResourceStack(); // empty out the slot
        } else {
            myStacks[index].count -= countTaken; // takes as many resources as it can.
        }
        return countTaken;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RemoveForInventory(int numResources, int index) {
        if (index < 0) {
            for (int i = 0; i < myStacks.Length; i++) {
                if (numResources > 0) {
                    if (myStacks[i].count <= numResources) {
                        numResources -= myStacks[i].count;
                        myStacks[i] = ResourceStack.CreateSimpleStack(0, 0);
                    } else {
                        myStacks[i].count -= numResources;
                        numResources = 0;
                    }
                } else {
                    break;
                }
            }
            return numResources;
        } else {
            int countTaken = Mathf.Min(numResources, myStacks[index].count);

            if (countTaken == myStacks[index].count) {
                myStacks[index] = new ResourceStack(); // empty out the slot
            } else {
                myStacks[index].count -= countTaken; // takes as many resources as it can.
            }

            return numResources - countTaken;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int TryRemoveResources(int id, int count) {
        if (myStacks == null) return 0;

        if (AllResources.instance.IsUsingCustomResources) {
            id = AllResources.instance.RemapToDefault(id);
        }

        int totalCountRemoved = 0;

        for (int i = numSlots; i-- > 0;) {
            if(count > 0 && myStacks[i].id == id) {
                int countRemoved = RemoveResourcesFromSlotHelper(i, count, out int type);
                totalCountRemoved += countRemoved;
                if (countRemoved != 0)
                {
                    if (myWrapper != null) myWrapper.OnRemovedResource(id);
                }
                count -= countRemoved;
            }
        }

        return totalCountRemoved;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleRemoveResource(int resId) {
        if (myWrapper != null) myWrapper.OnRemovedResource(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, int filterType = -1, int maxCount = 1) {
        stack = default;
        if (numSlots <= 0) 
            return false;
        if (filterType > -1) {
            bool containsResType = false;
            foreach (var slot in myStacks) {
                if (slot.id == filterType) {
                    containsResType = true;
                    break;
                }
            }
            if (!containsResType) {
                return false;
            }
        }
        int typeTaken = filterType;
        int numTaken = 0;
        while (numTaken < maxCount) {
            if (!RemoveResourcesFromSlot(out var tempStack, 
                typeTaken > -1 ? GetFirstSlotWithResource(typeTaken, out _) : GetFirstNonEmptySlot(), out _, maxCount - numTaken, true)) {
                break;
            }
            typeTaken = tempStack.id;
            numTaken += tempStack.count;
        }
        if (numTaken > 0) {
            stack = ResourceStack.CreateSimpleStack(typeTaken, numTaken);
        }
        return numTaken > 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyContentsOfSlot(int index, int resID, int count, out int prevResID) {
        int tmp = myStacks[index].id;
        prevResID = tmp;
        return tmp == resID && count >= myStacks[index].count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkTypeChange(int index, int newType) {
        MarkResourceStackSlotTypeAsChanged(index, myStacks[index].id, newType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkResourceStackSlotTypeAsChanged(int index, int prevType, int newType) {
        // Do nothing for now, this is preparing us for multiplayer.
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsFull() {
        if (GameController.isCompetitiveMultiplayer) {
            // In competitive multiplayer, keep the player logic simple for the duration of the game.
            return numSlots > 0 && myStacks[numSlots - 1].count > 0;
        } else {
            // Calculate the number of free inventory slots:
            int count = 0;
            if (myStacks != null) {
                for (int i = 0; i < myStacks.Length; i++) {
                    if (myStacks[i].count <= 0 || myStacks[i].id == 0) {
                        count++;
                    }
                }
            }
            return count == 0;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddResources(int resId) {
        return CanAddResources(resId, 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddRecipeOutput(SchematicsRecipeData recipe) {
        var deltas = new List<NetworkInventorySlot>();
        for (int i = 0; i < recipe.outputTypes.Length; i++) {
            if (!CanAddResources(recipe.outputTypes[i].uniqueId, recipe.outputQuantities[i], deltas))
                return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddResources(int resId, int count, List<NetworkInventorySlot> deltas = null) {
        if (myStacks == null) return false;

        if (resId == 0) return true;

        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }

        int countLeftToPlace = count;

        // Iterate over all non-empty slots of the right type, don't stop to see if any prefer to hold less.
        bool hasEmptySlot = false;
        for (int i = 0; i < numSlots; i++) { 
            bool couldPlace = false;
            // If this is an empty slot, then we can put it in here
            if (myStacks[i].isEmpty) {
                int canAdd = Mathf.Min(countLeftToPlace, maxStackSize);
                
                // Found a slot that could house the resource, note it.
                hasEmptySlot = true;
                countLeftToPlace -= canAdd;
                couldPlace = true;
            } else if (myStacks[i].id == resId) {
                int overflow = Mathf.Max(myStacks[i].count + countLeftToPlace - maxStackSize, 0);
                countLeftToPlace = overflow;
                couldPlace = true;
            }

            if (deltas != null && couldPlace) {
                int deltaIndex = deltas.FindIndex((d) => d.slotIndex == i);
                if (deltaIndex < 0) {
                    deltas.Add(new NetworkInventorySlot { slotIndex = i, resID = resId, quantity = myStacks[i].count });
                } else {
                    deltas[deltaIndex] = new NetworkInventorySlot { slotIndex = i, resID = resId, quantity = myStacks[i].count };
                }
            }

            // If it's all placed, stop and just say that that was possible, we're done.
            if (countLeftToPlace <= 0) {
                return true;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsEmpty() {
        if (isEmpty) return false; // Has no registered contents.

        foreach(var r in myStacks) {
            if (!r.isEmpty) {
                return false; // Found a non-empty resource.
            }
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasEmptySlot() {
        if (isEmpty) return true; // There are no slots that could even be assigned.

        foreach (var r in myStacks) {
            if (r.isEmpty) {
                return true; // Found an empty resource.
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNumberOfEmptySlots() {
        if (isEmpty) return 0; // There are no slots that could even be assigned.

        int num = 0;
        foreach (var r in myStacks) {
            if (r.isEmpty) {
                num++; // Found an empty resource.
            }
        }
        return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAnyOfResource(int resId) {
        if (isEmpty) return false;
        if (resId == 0) return true;

        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }

        foreach (var r in myStacks) {
            if (r.id == resId) {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetFirstSlotWithResource(int resId, out int count) {
        count = 0;
        if (isEmpty) return -1;
        if (resId == 0) return -1;

        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }

        int idx = 0;

        foreach (var r in myStacks) {
            if (r.id == resId) {
                count = r.count;
                return idx;
            }
            idx++;
        }

        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAnyOfResource(ResourceInfo res) {
        return HasAnyOfResource(res.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetResourceCount(ResourceInfo info, bool useRemappedInfo = false) {
        return GetResourceCount(info.uniqueId, useRemappedInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetResourceCount(int resId, bool useRemappedInfo = false) {
        if (isEmpty) return 0;
        if (resId == 0) return int.MaxValue;

        if (AllResources.instance.IsUsingCustomResources && !useRemappedInfo) {
            resId = AllResources.instance.RemapToDefault(resId);
        }

        int count = 0;
        foreach (var r in myStacks) {
            if (r.id == resId) {
                count += r.count;
            }
        }
        return count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResources(ResourceInfo info, int count) {
        return HasResources(info.uniqueId, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResources(int resId, int count, List<NetworkInventorySlot> deltas = null) {
        if (isEmpty) return false;

        if (resId == 0) return true;

        if (AllResources.instance.IsUsingCustomResources) {
            resId = AllResources.instance.RemapToDefault(resId);
        }

        int countLeftToRemove = count;

        for (int i = 0; i < numSlots; i++) {
            bool couldRemove = false;
            if (myStacks[i].id == resId) {
                int overflow = Mathf.Max(countLeftToRemove - myStacks[i].count, 0);
                countLeftToRemove = overflow;
                couldRemove = true;
            }

            if (deltas != null && couldRemove) {
                int deltaIndex = deltas.FindIndex((d) => d.slotIndex == i);
                if (deltaIndex < 0) {
                    deltas.Add(new NetworkInventorySlot { slotIndex = i, resID = resId, quantity = myStacks[i].count });
                } else {
                    deltas[deltaIndex] = new NetworkInventorySlot { slotIndex = i, resID = resId, quantity = myStacks[i].count };
                }
            }

            if (countLeftToRemove <= 0)
                return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetResourceStacks(int resUniqueId) {
        var ret = new List<ResourceStack>();

        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id == resUniqueId && s.count > 0) {
                    ret.Add(s);
                }
            }
        }

        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<int> GetAllResourceTypeIds() {
        var ids = new HashSet<int>();

        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id > 0 && s.count > 0) {
                    ids.Add(s.id);
                }
            }
        }

        return ids.ToList();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceInfo> GetAllResourceTypes() {
        var ids = GetAllResourceTypeIds();

        var ret = new List<ResourceInfo>();

        foreach (var id in ids) {
            ret.Add(AllResources.instance.GetResource(id));
        }

        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceStack GetFirstResource() {
        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id > 0 && s.count > 0) {
                    return s;
                }
            }
        }

        return ResourceStack.CreateSimpleStack(0, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetFirstResourceType() {
        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id > 0 && s.count > 0) {
                    return s.id;
                }
            }
        }

        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetFirstNonEmptySlot() { 
        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id > 0 && s.count > 0) {
                    return i;
                }
            }
        }

        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetTopResources(int amount = 3) {
        var slots = new List<ResourceStack>();
        int numToSkip = Mathf.Max((numSlots - GetNumberOfEmptySlots() - amount), 0);

        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                var s = myStacks[i];
                if (s.id > 0 && s.count > 0) {
                    if(numToSkip > 0) {
                        numToSkip--;
                        continue;
                    }
                    slots.Add(s);
                    if (slots.Count > amount) {
                        break;
                    }
                }
            }
        }

        return slots;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetTotalResourceCount() {
        int total = 0;
        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                total += myStacks[i].count;
            }
        }
        return total;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int TransferResourcesWithPlayer(IMachineInstanceRef machine, bool fromPlayer, int machineInventoryIndex, int sourceSlotNum, SlotTransferMode mode, in ResourceStack stack, int optionalDestinationSlotNum = -1) {
        // Move a large amount of resources between a chest and player inventory
        if (stack.id == 0) { return 0; }
        int totalAdded = 0;
        int totalTransferCount = (mode == SlotTransferMode.Single) ? 1 : ((mode == SlotTransferMode.All) ? stack.count : (int) ((double) stack.count / 2.0 + 0.99));
        int unaddedCount = totalTransferCount;
        while (unaddedCount > 0) {
            if (fromPlayer) {
                if (!Player.instance.inventory.myInv.RemoveResourcesFromSlot(out ResourceStack resourceStack, sourceSlotNum, out var remainder, unaddedCount)) {
                    return totalAdded;
                }
                unaddedCount = remainder;
                // With no destination slot the machine groups the items itself; otherwise they
                // must fit that one slot.
                if (!(optionalDestinationSlotNum < 0 ? machine.AddResources(resourceStack.id, out remainder, resourceStack.count) : machine.GetInventory(machineInventoryIndex).AddResourcesToSlot(resourceStack.id, optionalDestinationSlotNum, out remainder, resourceStack.count)) || remainder > 0) {
                    ResourceStack stack2 = ResourceStack.CreateSimpleStack(resourceStack.id, remainder);
                    Player.instance.inventory.RefreshUI();
                    Player.instance.inventory.myInv.AddResourcesToSlot(stack2.id, sourceSlotNum, out _, stack2.count);
                    return totalAdded + resourceStack.count - remainder;
                }
                totalAdded += resourceStack.count;
            } else {
                if (!machine.GetInventory(machineInventoryIndex).RemoveResourcesFromSlot(out ResourceStack resourceStack2, sourceSlotNum, out var remainder2, unaddedCount)) {
                    return totalAdded;
                }
                unaddedCount = remainder2;
                // Items moving to the player always use grouped adding.
                if (!Player.instance.inventory.myInv.AddResources(resourceStack2.id, out remainder2, resourceStack2.count) || remainder2 > 0) {
                    ResourceStack stack3 = ResourceStack.CreateSimpleStack(resourceStack2.id, remainder2);
                    machine.GetInventory(machineInventoryIndex).AddResourcesToSlot(stack3.id, sourceSlotNum, out _, stack3.count);
                    return totalAdded + resourceStack2.count - remainder2;
                }
                totalAdded += resourceStack2.count;
            }
        }
        return totalAdded;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnClickPlayerInventory(int slotNum, SlotTransferMode mode) {
        InventoryUIController.OnClick(slotNum, mode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnClickMachineInventory(GenericMachineInstanceRef machineRef, int inventoryIndex, int slotNum, SlotTransferMode mode) {
        InventoryUIController.OnClick(machineRef, inventoryIndex, slotNum, mode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInventoryDestroyService(GenericMachineInstanceRef owner) {
        if (InventoryUIController.openMachine.instanceId == owner.instanceId) {
            InventoryUIController.openMachine = default;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AvailableSpaceForAdd(int resId, int index) {
        if (myStacks == null || index < 0 || index >= myStacks.Length) return 0;
        if (myStacks[index].count > 0 && myStacks[index].id != resId) return 0;
        int max = GameController.IsMultiplayer ? NetworkResourceData.GetNetworkMaxSlotCount() : 255;
        return max - myStacks[index].count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ContainsWithSlotValidation(int resId, int index) {
        return myStacks != null && index >= 0 && index < myStacks.Length && myStacks[index].id == resId && myStacks[index].count > 0;
    }

    /// <summary>
    /// Not an iterator, so the setup runs at call time and the returned enumerator is already
    /// finished. The slot count is copied from the player's inventory before the level's starting
    /// resources are loaded.
    /// </summary>
    public System.Collections.IEnumerator InitFreshInventory() {
        numSlots = Player.instance.inventory.myInv.numSlots;
        InitData();
        FlowManager.instance.curLevel.startingResources.InitializeInventory(ref this);
        return Enumerable.Empty<object>().GetEnumerator();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public double GetMax(int index) {
        if (myStacks == null || index < 0 || index >= myStacks.Length) {
            return 0;
        }
        return myStacks[index].maxStack;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public (bool, int) GetSlotInfo(int index) {
        if (slotSizeMode != SlotSizeSettings.PerSlotOverride || customSlotOverrides == null || index < 0 || index >= customSlotOverrides.Length) {
            return (false, -1);
        }
        return (customSlotOverrides[index] == 0, customSlotOverrides[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToMouseBuffer(Mirror.NetworkConnectionToClient conn, int resId, int count, bool clearBuffer, int slot) {
        NetworkedPlayer player = NetworkMapSharedClient.Instance.GetPlayerForConnection(conn);
        if (player == null || !ContainsWithSlotValidation(resId, slot)) return;
        if (clearBuffer || player.mouseBuffer.resID != resId) {
            player.mouseBuffer.quantity = 0;
        }
        player.mouseBuffer.resID = resId;
        player.mouseBuffer.quantity += RemoveResourcesFromSlot(slot, out _, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveFromMouseBuffer(Mirror.NetworkConnectionToClient conn, int resId, int count, bool clearBuffer, int slot) {
        NetworkedPlayer player = NetworkMapSharedClient.Instance.GetPlayerForConnection(conn);
        if (player == null || player.mouseBuffer.resID != resId || AvailableSpaceForAdd(resId, slot) <= 0) return;
        count = Mathf.Min(count, player.mouseBuffer.quantity);
        AddResourcesToSlot(resId, slot, out int remaining, count);
        player.mouseBuffer.quantity = clearBuffer ? 0 : player.mouseBuffer.quantity - (count - remaining);
        if (player.mouseBuffer.quantity == 0) {
            player.mouseBuffer.resID = ResourceInfo.NONE;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PerformCachedTransaction(bool toMachine, IMachine machine, int maxCount, bool takeFromThis, ref List<NetworkInventorySlot> stacks) {
        List<NetworkInventorySlot> applied = new List<NetworkInventorySlot>();
        for (int i = 0; i < stacks.Count && machine.inventories.Count > 0; i++) {
            NetworkInventorySlot stack = stacks[i];
            Inventory machineInv = machine.GetInventory(0);
            int count = Mathf.Min(maxCount, Mathf.Abs(stack.quantity));
            int moved;
            if (toMachine == stack.quantity > 0) {
                machineInv.AddResourcesToSlot(stack.resID, stack.slotIndex, out int remaining, count);
                moved = count - remaining;
                if (takeFromThis) TryRemoveResources(stack.resID, moved);
            } else {
                moved = machineInv.RemoveResourcesFromSlot(stack.slotIndex, out _, count);
                if (takeFromThis) AddResources(stack.resID, moved);
                moved = -moved;
            }
            machine.inventories[0] = machineInv;
            if (moved != 0) {
                applied.Add(new NetworkInventorySlot(stack.resID, moved, stack.slotType, stack.slotIndex, stack.currentPowerLevel));
            }
        }
        stacks = applied;
    }

    /// <summary>
    /// Prefers the first partial stack of resId below maxStackSize, skipped when onlyEmptySlots is
    /// set, then the first slot with count 0 or less.
    /// </summary>
    public bool ValidateAddResource(int resId, bool onlyEmptySlots, out int slotNum, AddResourceValidationType validationType) {
        slotNum = -1;
        if (myStacks == null) {
            return false;
        }
        for (int i = 0; i < myStacks.Length && !onlyEmptySlots; i++) {
            if (myStacks[i].id == resId && myStacks[i].count > 0 && myStacks[i].count < maxStackSize) {
                slotNum = i;
                return true;
            }
        }
        for (int i = 0; i < myStacks.Length; i++) {
            if (myStacks[i].count <= 0) {
                slotNum = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each entry is checked on its own: two entries of 5 iron pass with only 6 iron.
    /// </summary>
    public bool DoesInvHaveThese(List<ResourceStack> stacks) {
        for (int i = 0; i < stacks.Count; i++) {
            if (!HasResources(stacks[i].id, stacks[i].count)) return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesInInv() {
        List<ResourceStack> ret = new List<ResourceStack>();
        for (int i = 0; myStacks != null && i < myStacks.Length; i++) {
            if (myStacks[i].id != 0 && myStacks[i].count > 0) ret.Add(myStacks[i]);
        }
        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasFuel() {
        List<ResourceStack> stacks = GetAllResourcesInInv();
        for (int i = 0; i < stacks.Count; i++) {
            if (stacks[i].info != null && stacks[i].info.fuelAmount > 0f) return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SetSlotToResource(int index, int resId, int maxStack, bool addIfNonEmpty, bool overflowIfCantFit, out int remainder) {
        remainder = 0;
        if (myStacks == null || index < 0 || index >= myStacks.Length) {
            return false;
        }
        if (myStacks[index].count > 0 && myStacks[index].id != resId && !addIfNonEmpty) {
            return false;
        }
        myStacks[index].id = resId;
        myStacks[index].maxStack = maxStack;
        if (maxStack > 0 && myStacks[index].count > maxStack) {
            remainder = myStacks[index].count - maxStack;
            if (!overflowIfCantFit) {
                return false;
            }
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SetSlotToResource(int index, int resId, int maxStack, bool overflowIfCantFit) {
        return SetSlotToResource(index, resId, maxStack, false, overflowIfCantFit, out int _);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool RemoveOneStack(int resId, out int slotNum, int maxCount) {
        slotNum = GetFirstSlotWithResource(resId, out int count);
        if (slotNum < 0 || count <= 0) {
            return false;
        }
        RemoveResourcesFromSlot(slotNum, Mathf.Clamp(maxCount, 1, count));
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QueueReplaceResource(int count, int resId, int slotNum, bool shouldUpdateLocks) {
        if (myStacks == null || slotNum < 0 || slotNum >= myStacks.Length) {
            return;
        }
        myStacks[slotNum].id = resId;
        myStacks[slotNum].count = count;
        if (myWrapper != null) myWrapper.RefreshUI();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadConfig(bool fixedStackSize, int minSlots, int maxStack) {
        slotSizeMode = fixedStackSize ? SlotSizeSettings.FixedOverride : SlotSizeSettings.Default;
        if (myStacks == null) {
            numSlots = Mathf.Max(numSlots, minSlots);
            InitData();
        }
        else if (myStacks.Length < minSlots) {
            Array.Resize(ref myStacks, minSlots);
            numSlots = minSlots;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool LightVersionSetup(out int numFreeSlots, int minSlots, int maxStack, bool overclock, bool spikesAllowed, Func<int, int> getResCount, bool packInventory, int maxItems, int numRows, int[] allowedTypes) {
        LoadConfig(overclock, Mathf.Max(minSlots, numRows), maxStack);
        numFreeSlots = GetNumberOfEmptySlots();
        int numItems = 0;
        for (int i = 0; i < allowedTypes.Length; i++) {
            if (allowedTypes[i] > 0) {
                numItems += getResCount(allowedTypes[i]);
            }
        }
        return numFreeSlots > 0 && (maxItems <= 0 || numItems < maxItems || !packInventory);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool PushToTerminal(MachineInstanceRef<ProductionTerminalInstance> terminal) {
        if (myStacks == null || !terminal.IsValid()) {
            return false;
        }
        ref Inventory terminalInventory = ref terminal.Get().GetInputInventory();
        bool pushedAny = false;
        for (int i = 0; i < myStacks.Length; i++) {
            if (myStacks[i].id > 0 && myStacks[i].count > 0) {
                terminalInventory.AddResources(myStacks[i].id, out int remainder, myStacks[i].count);
                pushedAny |= remainder < myStacks[i].count;
                myStacks[i].count = remainder;
            }
        }
        return pushedAny;
    }

    /// <summary>
    /// peekOnly returns copies and leaves the slots as they are.
    /// </summary>
    public List<ResourceStack> TakeAllResources(bool peekOnly) {
        var stacks = new List<ResourceStack>();
        if (!isEmpty) {
            for (int i = 0; i < numSlots; ++i) {
                if (myStacks[i].id > 0 && myStacks[i].count > 0) {
                    stacks.Add(ResourceStack.CreateSimpleStack(myStacks[i].id, myStacks[i].count));
                    if (!peekOnly) {
                        RemoveResourcesFromSlot(i, out _, myStacks[i].count, true);
                    }
                }
            }
        }
        return stacks;
    }

    /// <summary>
    /// Looks first for a stack of resId with room under AddInternal's cap, then the first slot with
    /// count 0, else returns -1. Ids are not remapped.
    /// </summary>
    public int GetSlotForThisIDThatHasRoom(int resId) {
        for (int i = 0; myStacks != null && i < myStacks.Length; i++) {
            if (myStacks[i].id == resId && myStacks[i].count > 0 && AvailableSpaceForAdd(resId, i) > 0) return i;
        }
        for (int i = 0; myStacks != null && i < myStacks.Length; i++) {
            if (myStacks[i].count == 0) return i;
        }
        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ResourceCapacity() {
        return numSlots * maxStackSize;
    }

    /// <summary>
    /// Extra data per slot, keyed by slot index; created on the first SetItem and not saved.
    /// </summary>
    [NonSerialized] public Dictionary<int, InventoryItemData.MultiplayerData> itemData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExtractResult TryExtractItem(ResourceInfo info) {
        int slot = GetFirstSlotWithResource(info.uniqueId, out int count);
        if (slot < 0 || count >= myStacks[slot].maxStack) {
            slot = myStacks == null ? -1 : Array.FindIndex(myStacks, s => s.isEmpty);
        }
        return slot < 0 ? null : new ExtractResult.Success { success = new ExtractResult.SuccessData { resultIndex = slot } };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSizeData(float scale, float width, float length, float height, float rotation, ref InventoryItemData.MultiplayerData data) {
        data.scale = scale;
        data.width = width;
        data.length = length;
        data.height = height;
        data.rotation = rotation;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SetItem(int index, int resId, int count, InventoryItemData.MultiplayerData data, bool autoEquip, bool refreshUI) {
        bool added = AddResourcesToSlot(resId, index, out _, count, autoEquip);
        itemData ??= new Dictionary<int, InventoryItemData.MultiplayerData>();
        itemData[index] = data;
        if (refreshUI) {
            myWrapper?.RefreshUI();
        }
        return added;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetRandomData(int index, float randomData) {
        if (itemData != null && itemData.TryGetValue(index, out var data)) {
            data.randomData = randomData;
            itemData[index] = data;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetSlotOfType(int resId, out int slot) {
        slot = GetFirstSlotWithResource(resId, out _);
        return slot >= 0;
    }
}
