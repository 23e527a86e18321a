/*
 * FunctionContainerForMachineInstance<T> is a per-machine-type table of delegates. Inventory,
 * power and recipe behaviour for an instance struct T is reached by calling the stored delegate
 * with the instance passed by ref. Passing by ref lets each delegate read and change the caller's
 * struct in place rather than a copy. The Create methods return new delegates of the matching
 * types for callers to store in the fields, and numInventories sits alongside them as plain data.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public struct FunctionContainerForMachineInstance<T> where T : struct, IMachineInstance<T>
{
    public bool hasInit;

    /// <summary>
    /// The container is itself a struct, so copying it copies the delegate references; reassigning
    /// a field on the copy does not change the original.
    /// </summary>
    public RefreshInventoryStateDel refreshInventoryState;
    public AddResourcesDel addResources;
    public ValidateAddResourcesDel validateAddResources;
    public CanGiveAnyResourceDel canGiveAnyResource;
    public CanGiveResourcesDel canGiveResources;
    public TakeAvailableResDel takeAvailableRes;
    public TakeAllDel takeAll;
    public PeekResourcesToTakeDel peekResourcesToTake;
    public GetAllResourcesOnDeconstructDel getAllResourcesOnDeconstruct;
    public GetCurEfficiencyDel getCurEfficiency;
    public SetPowerSupplyDataDel setPowerSupplyData;
    public GetCurrentPowerSupplyOutputDel getCurrentPowerSupplyOutput;
    public GetCommonInfoDel getCommonInfoFunc;
    public GetGridInfoDel getGridInfoFunc;
    public GetPowerInfoDel getPowerInfoFunc;

    public delegate void RefreshInventoryStateDel(ref T me);
    /// <summary>
    /// Ref-returning delegates hand back an alias into the instance passed in, so writes through
    /// the result land in the caller's struct.
    /// </summary>
    public delegate ref CommonMachineInfo GetCommonInfoDel(ref T me);
    public delegate ref GridInfo GetGridInfoDel(ref T me);
    public delegate ref PowerInfo GetPowerInfoDel(ref T me);

    /// <summary>
    /// Default parameter values on a delegate type apply at the call site: addResources(ref m, id,
    /// out r) passes count 1, whatever the target method declares.
    /// </summary>
    public delegate bool AddResourcesDel(ref T me, int resId, out int remainder, int count = 1);
    public delegate bool CanGiveAnyResourceDel(ref T me);
    public delegate bool CanGiveResourcesDel(ref T me, int resId, int count = 1);
    public delegate ResourceStack RemoveResourcesDel(ref T me, ResourceInfo info, int count = 1);
    public delegate bool CanTakeResourceDel(ref T me, int resId);
    /// <summary>
    /// filterType -1 and maxCount 1 are the values used when a call through this delegate omits
    /// them.
    /// </summary>
    public delegate bool TakeAvailableResDel(ref T me, out ResourceStack stack, int filterType = -1, int maxCount = 1);
    public delegate List<ResourceStack> TakeAllDel(ref T me);
    public delegate List<ResourceStack> PeekResourcesToTakeDel(ref T me);
    public delegate List<ResourceStack> GetAllResourcesOnDeconstructDel(ref T me);
    public delegate bool ValidateAddResourcesDel(ref T me, int resId, int inventoryIndex, out int slot, AddResourceValidationType validationType);
    public delegate float GetCurEfficiencyDel(ref T me);
    public delegate void SetPowerSupplyDataDel(ref T me, float powerSupply);
    public delegate float GetCurrentPowerSupplyOutputDel(ref T me);

    /// <summary>
    /// These lambdas declare no defaults of their own; callers that omit count still get 1 from
    /// CanGiveResourcesDel.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CanGiveResourcesDel CreateCanGiveResources(int outputInventorySlot) => (ref T me, int resId, int count) => false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CanGiveAnyResourceDel CreateCanGiveAnyResource(int outputInventorySlot) => (ref T me) => false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TakeAvailableResDel CreateTakeAvailableRes(int outputInventorySlot) {
        return (ref T me, out ResourceStack stack, int filterType, int maxCount) => {
            stack = default;
            return false;
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AddResourcesDel CreateAddResources(int inputInventorySlot, int fuelInventorySlot = -1) {
        return (ref T me, int resId, out int remainder, int count) => {
            remainder = count;
            return false;
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ValidateAddResourcesDel CreateValidateAddResources(int inputInventorySlot, int fuelInventorySlot = -1) {
        return (ref T me, int resId, int inventoryIndex, out int slot, AddResourceValidationType validationType) => {
            slot = 0;
            return false;
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TakeAllDel CreateTakeAll(int outputInventorySlot) {
        // A new list is returned on each call, so callers can modify it without affecting later
        // calls.
        return (ref T me) => new List<ResourceStack>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PeekResourcesToTakeDel CreatePeekResourcesToTake(int outputInventorySlot) {
        return (ref T me) => new List<ResourceStack>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GetAllResourcesOnDeconstructDel CreateGetAllResourcesOnDeconstruct() {
        return (ref T me) => new List<ResourceStack>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GetCurEfficiencyDel CreateGetCurEfficiency(bool usePower) {
        return (ref T me) => 0f;
    }

    /// <summary>
    /// These have the same signatures as GetCommonInfoDel, GetGridInfoDel and GetPowerInfoDel but
    /// are distinct delegate types. A delegate of one type cannot be assigned to a field of the
    /// other without creating a new delegate around it.
    /// </summary>
    public delegate ref CommonMachineInfo GetCommonInfoRefDel(ref T me);
    public delegate ref GridInfo GetGridInfoRefDel(ref T me);
    public delegate ref PowerInfo GetPowerInfoRefDel(ref T me);
    public delegate void SetMyGridInfoDel(ref T me, GridInfo newGridInfo);
    public delegate void SetGameObjReferenceDel(ref T me, UnityEngine.GameObject obj);

    public GetCommonInfoRefDel GetCommonInfoRef;
    public GetGridInfoRefDel GetGridInfoRef;
    public GetPowerInfoRefDel GetPowerInfoRef;
    /// <summary>
    /// GetMyGridInfo shares GetGridInfoRefDel with GetGridInfoRef, so the same delegate instance
    /// can be stored in both fields.
    /// </summary>
    public GetGridInfoRefDel GetMyGridInfo;
    /// <summary>
    /// Takes the new GridInfo by value, so the delegate receives its own copy to write into me.
    /// </summary>
    public SetMyGridInfoDel SetMyGridInfo;
    public int numInventories;
    public SetGameObjReferenceDel SetGameObjReference;

    public delegate void SetPointsOfInterestDataDel(ref T me, float radius, UnityEngine.Vector3 position);
    public SetPointsOfInterestDataDel setPointsOfInterestData;
    public delegate void TakeInputStacksDel(ref T me, ref List<ResourceStack> stacks, bool checkValidity, bool allGood);
    public TakeInputStacksDel takeInputStacksFunc;
    public RefreshInventoryStateDel refreshOutputStateFunc;
    public delegate void BindRecipeInventoriesDel(ref T me);
    public delegate SchematicsRecipeData GetNextRecipeDel(ref T me);
    public delegate ResourceInfo GetNextBurnDel(ref T me);
    public delegate int GotAnyResourcePickerDel(ref T me);

    public BindRecipeInventoriesDel BindRecipeInventories;
    public GetNextRecipeDel GetNextRecipeDelegate;
    public GetNextBurnDel GetNextBurnDelegate;
    /// <summary>
    /// Each array entry is a separate picker delegate that takes the instance by ref and returns an
    /// int.
    /// </summary>
    public GotAnyResourcePickerDel[] gotAnyResourcePickerDel;
}
