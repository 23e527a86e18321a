/*
 * CommonMachineInfo is the per-instance state that every machine type shares: identity and type,
 * protection flags, placement, power network, status and inventories. The can* properties turn
 * ProtectionStatus bits into permissions. The inventory helpers route resource adds, removals and
 * deconstruct listings through the Inventory array. Because this is a struct, mutating methods
 * such as Build or ToggleInventoryLock change only the copy they are called on, so callers must
 * work through a ref or write the copy back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]public struct CommonMachineInfo
{
    public bool isActive;
    public int index;
    public uint instanceId;
    public MachineTypeEnum typeIndex;
    public ProtectionStatus protectionStatus;
    public bool isDamaged;
    public bool showAsOn;
    public int buildTick;
    public int resId;
    public Vector4 materialPropState;
    public Vector4 overrideMaterialPropState;
    public GameObject refGameObj;
    public Inventory[] inventories;
    public float curEfficiency;
    public int variationIndex;
    public Vector3 bottomCenter;
    public byte yawValue;
    public int containingNetworkRef;
    public int stableVectorIndex;
    public Transform myTransform;
    public MachineCommonFlags flags;

    /// <summary>
    /// Derived from refGameObj rather than myTransform. Unity's overloaded != makes a destroyed
    /// GameObject count as null, so this returns null instead of throwing.
    /// </summary>
    public Transform transform {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => refGameObj != null ? refGameObj.transform : null;
    }

    /// <summary>
    /// canRotate and canErase both depend only on the Protected bit, so any status with that bit
    /// set blocks both. Each of the other flags gates a single permission.
    /// </summary>
    public bool canRotate {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (protectionStatus & ProtectionStatus.Protected) == 0;
    }
    public bool canErase {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (protectionStatus & ProtectionStatus.Protected) == 0;
    }
    public bool canModifyInventory {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (protectionStatus & ProtectionStatus.RestrictedInventory) == 0;
    }
    public bool canModifyRecipe {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (protectionStatus & ProtectionStatus.FixedRecipeSettings) == 0;
    }
    public bool canMassCollect {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (protectionStatus & ProtectionStatus.NoMassCollect) == 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) {
        refGameObj = obj;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Build() {
        isActive = true;
    }

    /// <summary>
    /// The handle carries index, typeIndex and instanceId, so create it only after those fields
    /// have been assigned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef CreateGenericRef() => new GenericMachineInstanceRef(index, typeIndex, instanceId);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CopyBasicInfoFrom<V>(
        ref V myDef, ref CommonMachineInfo myCommon, ref GridInfo myGrid, ref PowerInfo myPower,
        in V srcDef, in CommonMachineInfo srcCommon, in GridInfo srcGrid, in PowerInfo srcPower
    ) { return false; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CopyFrom(in CommonMachineInfo info) => false;

    public MachineStatus status;
    public ResourceInfo groundOre;
    public PowerNetwork containingNetwork;
    public UiFillBarX progressBar;
    public bool shouldUpdateAnimatorNextUpdate;

    /// <summary>
    /// Checks for at least one unit of resId. inventoryIndex must be a valid index into a non-null
    /// inventories array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanConsumeResourceFromInventory(int inventoryIndex, int resId) => inventories[inventoryIndex].HasResources(resId, 1);

    /// <summary>
    /// Returns true only when exactly one unit was removed, so a removal that returns 0 reports
    /// failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryConsumeResourceFromInventory(int inventoryIndex, int resId) => inventories[inventoryIndex].TryRemoveResources(resId, 1) == 1;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryAddToInventory(int inventoryIndex, int resId, out int remainder, int count = 1) => inventories[inventoryIndex].AddResources(resId, out remainder, count);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowOutputsInOutputInventory() {
        for (int i = 0; i < inventories.Length; i++) {
            if (inventories[i].myWrapper != null) inventories[i].myWrapper.RefreshUI();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetResourcesOnDeconstruct() {
        List<ResourceStack> stacks = new List<ResourceStack>();
        for (int i = 0; i < inventories.Length; i++) {
            for (int j = 0; j < inventories[i].numSlots; j++) {
                // Only stacks with a positive count are collected. Slots at or past numSlots are
                // not read, even if myStacks is longer.
                if (inventories[i].myStacks[j].count > 0) stacks.Add(inventories[i].myStacks[j]);
            }
        }
        return stacks;
    }

    public bool shouldSaveManifestOnDeconstruct;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) {
        slotNum = -1;
        // Bounds are checked before indexing, so a null array or a bad index returns false.
        // slotNum is always reported as -1.
        return inventories != null && inventoryIndex >= 0 && inventoryIndex < inventories.Length && inventories[inventoryIndex].CanAddResources(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) {
        remainder = count;
        if (inventories == null) {
            return false;
        }
        // Only the first inventory receives resources. Example: count 5 with
        // Inventory.AddResources reporting remainder 2 returns true, since 2 < 5; if remainder
        // stays 5, the result is false.
        inventories[0].AddResources(resId, out remainder, remainder);
        return remainder < count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddResStacksToList(ref System.Collections.Generic.List<ResourceStack> list, in Inventory inventory) {
        // Creates the list when the caller passes null, so callers can start from null and keep
        // appending across calls.
        list ??= new System.Collections.Generic.List<ResourceStack>();
        if (inventory.myStacks == null) {
            return;
        }
        foreach (var stack in inventory.myStacks) {
            // Skips empty slots, treating id 0 or a non-positive count as empty.
            if (stack.id != 0 && stack.count > 0) {
                list.Add(stack);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddResStacksToList(ref System.Collections.Generic.List<ResourceStack> list, SchematicsRecipeData recipe) {
        list ??= new System.Collections.Generic.List<ResourceStack>();
        for (int i = 0; i < recipe.ingTypes.Length; i++) {
            // Pairs ingTypes[i] with ingQuantities[i], so ingQuantities must be at least as long
            // as ingTypes.
            list.Add(new ResourceStack(recipe.ingTypes[i], recipe.ingQuantities[i]));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendUpdateMessage() {
        if (inventories != null) ShowOutputsInOutputInventory();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetState() {
        status = MachineStatus.None;
        showAsOn = false;
    }

    public DrillStatus GetDrillStatus(VoxelMaterial material) {
        // The material argument does not affect the result: protected areas report ProtectedArea
        // and everything else reports Running.
        return (protectionStatus & ProtectionStatus.Protected) != 0 ? DrillStatus.ProtectedArea : DrillStatus.Running;
    }

    public bool isSiteAlwaysConnectedSupply;
    public int overworldEntry;
    public int lockedInventoryMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleInventoryLock(int inventoryIndex) {
        // XOR flips one bit per inventory, so calling twice restores the mask. Example: index 2
        // toggles value 4. C# masks int shift counts to five bits, so index 32 flips bit 0.
        lockedInventoryMask ^= 1 << inventoryIndex;
    }
}
