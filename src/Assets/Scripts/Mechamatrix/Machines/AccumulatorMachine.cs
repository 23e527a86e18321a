/*
 * Models an energy store. The definition sets up each instance with zero consumption and a supply
 * limit, and copies the capacity from energyCapacity. AccumulatorInstance.SimUpdate then derives
 * storedEnergy each tick from prevEnergy plus lastDelta, clamps it to maxCapacity, and sets status
 * and on-state from the result. prevEnergy carries the charge between ticks, so any code that sets
 * storedEnergy directly, as LoadStateData does, must set prevEnergy too. Saving writes only the
 * stored energy; capacity and power fields come back from the definition.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

public class AccumulatorDefinition : MachineDefinition<AccumulatorInstance, AccumulatorDefinition> {
    public float energyCapacity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() => false;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.Accumulator;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref AccumulatorInstance newInstance) {
        newInstance.powerInfo.maxConsumptionKw = 0f;
        newInstance.powerInfo.maxSupply = 30f;
        newInstance.powerInfo.reqIsInfinite = false;

        newInstance.baseMaxCapacity = energyCapacity;
        newInstance.storedEnergy = 0f;

        newInstance.prevEnergy = 0f;
        newInstance.lastDelta = 0f;

        newInstance.myDef = this;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates() {
        base.CacheUpdateDelegates();
        updateStates += UpdateStreamedVisuals;
    }

    /// <summary>
    /// The accumulator has no inventories, always reports efficiency 1 and ignores any game object
    /// passed to SetGameObjReference. AccumulatorInstance reaches these through funcStruct.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<AccumulatorInstance> CreateResourceContainerImplementation() => new() {
        GetCommonInfoRef = (ref AccumulatorInstance inst) => ref inst.commonInfo,
        GetGridInfoRef = (ref AccumulatorInstance inst) => ref inst.gridInfo,
        GetPowerInfoRef = (ref AccumulatorInstance inst) => ref inst.powerInfo,
        GetMyGridInfo = (ref AccumulatorInstance inst) => ref inst.gridInfo,
        SetMyGridInfo = (ref AccumulatorInstance inst, GridInfo newGridInfo) => inst.gridInfo = newGridInfo,
        numInventories = 0,
        getCurEfficiency = (ref AccumulatorInstance inst) => 1f,
        SetGameObjReference = (ref AccumulatorInstance inst, GameObject obj) => { },
    };


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(ref AccumulatorInstance inst, ref StreamedMachineData<AccumulatorInstance, AccumulatorDefinition> streamedData, float dt) { }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref AccumulatorInstance inst, ref SaveState.BuildableSaveData saveData) {
        saveData.extraData = new ExtraAccumulatorSaveData() {
            energy = inst.storedEnergy
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref AccumulatorInstance inst, in SaveState.BuildableSaveData saveData) {
        // A null extraData loads as 0 energy through the null-conditional. A non-null object of
        // another type fails the cast with an InvalidCastException.
        inst.storedEnergy = ((ExtraAccumulatorSaveData)saveData.extraData)?.energy ?? 0f;
        // Syncing prevEnergy makes the next SimUpdate start from the loaded charge instead of
        // overwriting it with the old prevEnergy.
        inst.prevEnergy = inst.storedEnergy;
    }

    [System.Serializable]
    public class ExtraAccumulatorSaveData {
        public float energy;
    }
}

[System.Serializable]
public struct AccumulatorInstance : IMachineInstance<AccumulatorInstance, AccumulatorDefinition>, IMachineInstance<AccumulatorInstance>, IUntypedMachineInstance {
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public AccumulatorDefinition _myDef;
    public float baseMaxCapacity;
    public float storedEnergy;
    public float prevEnergy;
    public float lastDelta;

    public AccumulatorDefinition myDef {
        [MethodImpl(MethodImplOptions.NoInlining)] get => _myDef;
        [MethodImpl(MethodImplOptions.NoInlining)] set => _myDef = value;
    }

    /// <summary>
    /// funcStruct asks the definition for a new container on every read, so numInventories,
    /// curEfficiency and SetGameObjReference each build one before using it.
    /// </summary>
    public FunctionContainerForMachineInstance<AccumulatorInstance> funcStruct { 
        [MethodImpl(MethodImplOptions.NoInlining)] get => _myDef.CreateResourceContainerImplementation();}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref AccumulatorInstance inst) => ref inst.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref AccumulatorInstance inst) => ref inst.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref AccumulatorInstance inst) => ref inst.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

    public int numInventories {
        [MethodImpl(MethodImplOptions.NoInlining)] get => funcStruct.numInventories;}
    public float curEfficiency {
        [MethodImpl(MethodImplOptions.NoInlining)] get => funcStruct.getCurEfficiency(ref this);}
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) {
        funcStruct.SetGameObjReference(ref this, obj);
    }

    /// <summary>
    /// Scales the base by one plus powerInfo.energyCapMultiplier: base 100 with multiplier 0.5
    /// gives 150, and multiplier 0 leaves 100.
    /// </summary>
    public float maxCapacity {
        [MethodImpl(MethodImplOptions.NoInlining)] get => baseMaxCapacity * (1f + powerInfo.energyCapMultiplier);}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) {
        // Reading the definition each tick lets a changed energyCapacity apply on the next update;
        // the assertion requires it to be positive.
        baseMaxCapacity = myDef.energyCapacity;
        Assert.IsTrue(baseMaxCapacity > 0f, "Bad accumulator capacity");

        powerInfo.ResetAfterMachineUpdate();

        // With neither a connection nor on-site supply, the charge is frozen. prevEnergy is synced
        // and the method returns before status, curStored and hasUpdated are written.
        if (!powerInfo.hasConnection && !powerInfo.hasOnSiteSupply) {
            prevEnergy = storedEnergy;
            return;
        }

        // For prevEnergy 90, lastDelta 20 and capacity 100, the sum 110 is clamped to 100, and
        // prevEnergy takes 100 for the next tick.
        storedEnergy = prevEnergy + lastDelta;

        storedEnergy = Mathf.Clamp(storedEnergy, 0f, this.maxCapacity);
        prevEnergy = storedEnergy;

        bool isPlaying;
        // A charge at or below 0 shows the machine off with NeedAccumEnergy. A full store is
        // HighCapacity, and anything between is Working; both of these mark powerInfo active and
        // the machine on.
        if (storedEnergy <= 0f) {
            powerInfo.status = MachineStatus.NeedAccumEnergy;
            commonInfo.showAsOn = false;
            isPlaying = false;
        } else if (storedEnergy >= maxCapacity) {
            powerInfo.status = MachineStatus.HighCapacity;
            commonInfo.showAsOn = true;
            isPlaying = true;

            powerInfo.isActive = true;
        } else {
            powerInfo.status = MachineStatus.Working;
            powerInfo.isActive = true;
            commonInfo.showAsOn = true;
            isPlaying = true;
        }

        powerInfo.curStored = storedEnergy;


        if (!isPlaying) {
            powerInfo.ResetAfterMachineUpdate();
        }

        powerInfo.hasUpdated = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in AccumulatorInstance src) {
        powerInfo.maxSupply = src.powerInfo.maxSupply;
        baseMaxCapacity = src.baseMaxCapacity;
    }
}
