/*
 * Configures drills and wires their per-instance behaviour. The resource container routes giving
 * and taking through the output inventory and re-evaluates fuel on refresh. InitInstance sets up
 * the inventories and copies dig settings onto the instance, while OnBuild and RotateBy point the
 * drill at its current dig coordinate. GetUpdatedStatus picks a status by fixed priority, audio
 * and streamed visuals react to changes of that status, and fuel, cooldown, stretch and progress
 * values round-trip through ExtraDrillSaveData.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;


public class DrillDefinition : MachineDefinition<DrillInstance, DrillDefinition>
{
    public bool usesFuel;
    public bool usesExplosives;
    [Min(0)] public float fuelConsumptionRate;
    [Min(0)] [Tooltip("How frequently this drill attempts to dig each second")] public float digRate;
    public int digPower;
    public float drillExtensionSpeed;
    public float timeBetweenExplosions;
    public int blastFuelStackLimit;
    public Vector3Int digDimensions;
    public float efficiency = 1f;
    public float outputCapacity;
    public float digTime = 1f;
    public float drillExtendTime = 1f;
    public float drillRetractTime = 1f;
    public bool isAutomatic;
    public float base_drill_length = 1f;
    [Header("Blast Drill")]
    [Tooltip("Upgrade settings for Charge<>Chunk values.\nNOTE these correspond to the Upgrade Value researched, so first element = index 0 = NO UPGRADE.")]
    public ChargeUpgrades[] chargeUpgrades;

    /// <summary>
    /// Indexes into the streamed audio instances.
    /// </summary>
    public enum DrillAudioSrcs
    {
        Idle,
        MiningOre
    }

    /// <summary>
    /// Audio instance index of the blast one-shot. It equals the DrillAudioSrcs.MiningOre index,
    /// and explosive drills return before the mining toggle runs.
    /// </summary>
    public const int blastSound = 1;



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Drill;
    }





    /// <summary>
    /// Checks and takes for giving resources read only the output inventory, and refreshing the
    /// inventory state re-evaluates fuel.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override FunctionContainerForMachineInstance<DrillInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<DrillInstance>
        {
            addResources = DrillInstance.AddResources,
            validateAddResources = DrillInstance.ValidateAddResources,
            canGiveAnyResource = (ref DrillInstance me) => !me.GetOutputInventory().IsEmpty(),
            canGiveResources = (ref DrillInstance me, int resId, int count) => me.GetOutputInventory().HasResources(resId, count),
            takeAvailableRes = (ref DrillInstance me, out ResourceStack stack, int filterType, int maxCount) => me.GetOutputInventory().TakeAvailableRes(out stack, filterType, maxCount),
            refreshInventoryState = (ref DrillInstance me) => me.RefreshHasFuel(),
            getAllResourcesOnDeconstruct = (ref DrillInstance me) => me.commonInfo.GetResourcesOnDeconstruct()
        };
    }

    /// <summary>
    /// The fuel slot's stack cap is set only for explosive drills with a positive limit.
    /// digDimensions is raised per axis to at least 1, so (0,2,3) becomes (1,2,3). hasFuel starts
    /// true only for drills that use neither fuel nor explosives, so all other drills start without
    /// fuel.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void InitInstance(ref DrillInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        newInstance.myDef = this;
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        if (usesExplosives && blastFuelStackLimit > 0)
            newInstance.commonInfo.inventories[DrillInstance.fuelInventorySlot].maxStackSize = blastFuelStackLimit;
        for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
            newInstance.commonInfo.inventories[index].InitData();
        newInstance.commonInfo.inventories[DrillInstance.fuelInventorySlot].isInputInventory = true;
        newInstance.powerInfo.maxConsumptionKw = kWPowerConsumption;
        newInstance.digRate = digRate;
        newInstance.digPower = digPower;
        newInstance.digDimensions = Vector3Int.Max(digDimensions, Vector3Int.one);
        newInstance.triedCoordinates = new System.Collections.Generic.List<Vector3Int>();
        newInstance.triedVoxels = new System.Collections.Generic.List<VoxelMaterial>();
        newInstance.hasFuel = !usesFuel && !usesExplosives;
        newInstance.isOn = true;
    }

    /// <summary>
    /// The dig coordinate is the grid minimum plus the offset at coordIndex, rotated by the drill's
    /// rotation; the ore at that cell is cached in commonInfo.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnBuild(MachineInstanceRef<DrillInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        base.OnBuild(instRef, in saveData);
        ref DrillInstance inst = ref instRef.Get();
        inst.currentCoordinate = inst.gridInfo.gridMin + Vector3Int.RoundToInt(VectorUtils.AngleTimesQuaternion(inst.gridInfo.rotationIndex) * (Vector3)inst.GetCoordAt(inst.coordIndex));
        inst.commonInfo.groundOre = inst.TargetOre();
    }


    /// <summary>
    /// Drill-only values stored in BuildableSaveData.extraData.
    /// </summary>
    [Serializable]
    public class ExtraDrillSaveData
    {
        public int fuelType;
        public float fuelLeft;
        public float explosiveCooldown;
        public float stretchAmount;
        public float progress;
    }

    [Serializable]
    public struct ChargeUpgrades
    {
        [Tooltip("If more than this number of Explosive Charges are used, then the output will be Chunks")]
        public int Charges;
        [Tooltip("How many Chunks can be mined when there are at least Charges amount in the machine")]
        public int Chunks;
    }

    /// <summary>
    /// Rotation restarts the dig pattern from its first coordinate and forgets the tried
    /// coordinates, because the offsets turn with the drill.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void RotateBy(ref DrillInstance inst, int amount)
    {
        base.RotateBy(ref inst, amount);
        inst.coordIndex = 0;
        inst.triedCoordinates?.Clear();
        inst.currentCoordinate = inst.gridInfo.gridMin + Vector3Int.RoundToInt(VectorUtils.AngleTimesQuaternion(inst.gridInfo.rotationIndex) * (Vector3)inst.GetCoordAt(inst.coordIndex));
    }

    /// <summary>
    /// Per-visual animation state: the status seen on the previous update, the current status, and
    /// the time spent in it.
    /// </summary>
    [Serializable]
    public struct DrillVisStateData
    {
        public MachineStatus prevMachineStatus;
        public MachineStatus newStatus;
        public float animTime;
    }








    /// <summary>
    /// The first stateInfo byte remembers the last status, so audio changes only on a status
    /// transition; false means there is no audio or state storage. Explosive drills fire only the
    /// blast one-shot, on BlastedExplosive. Other drills loop the mining sound while on, mining and
    /// in range. A change in audioInRange alone has no effect until the status changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool UpdateAudioState(ref DrillInstance inst, ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData)
    {
        if (streamedData.audioInstances == null || streamedData.stateInfo == null || streamedData.stateInfo.Length == 0)
            return false;

        ref byte lastStatus = ref streamedData.stateInfo[0];
        MachineStatus status = inst.commonInfo.status;
        if ((byte)status == lastStatus)
            return true;

        lastStatus = (byte)status;
        if (inst.myDef.usesExplosives)
        {
            if (status == MachineStatus.BlastedExplosive && blastSound < streamedData.audioInstances.Length)
                streamedData.SetOneShotAudioOn(blastSound);
            return true;
        }

        if ((int)DrillAudioSrcs.MiningOre < streamedData.audioInstances.Length)
        {
            ref var mining = ref streamedData.audioInstances[(int)DrillAudioSrcs.MiningOre];
            mining.audioSource.fmod.ToggleSourcePlayback(inst.isOn && status == MachineStatus.Mining && streamedData.audioInRange);
        }
        return true;
    }

    /// <summary>
    /// Checks run in priority order and the first failing condition wins: power, queued blast,
    /// cooldown, fuel, ore, then full output. Example: an unpowered drill with full output reports
    /// OutOfPower. When nothing blocks, the status is Mining if the drill is on and Automated
    /// otherwise. targetResource is set even on early returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static MachineStatus GetUpdatedStatus(in DrillInstance inst, out ResourceInfo targetResource)
    {
        targetResource = inst.TargetOre();
        if (inst.powerInfo.curPowerStatus != MachinePowerState.Powered)
            return MachineStatus.OutOfPower;
        if (inst.queuedBlast)
            return MachineStatus.BlastedExplosive;
        if (inst.explosiveCooldown > 0.0f)
            return MachineStatus.BlastedOre;
        if (!inst.hasFuel)
            return MachineStatus.OutOfFuel;
        if (targetResource == null || targetResource.IsNone())
            return MachineStatus.DepletedOfOre;
        if (inst.GetOutputInventory().IsFull())
            return MachineStatus.OutputFull;
        return inst.isOn ? MachineStatus.Mining : MachineStatus.Automated;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<DrillInstance, DrillDefinition> func)
    {
        func = UpdateAudioState;
        return true;
    }




    /// <summary>
    /// Reads the stored vis state, advances it through UpdateAnims, and writes the updated state
    /// back.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateStreamedVisuals(ref DrillInstance inst, ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData, float dt)
    {
        if (streamedData.machineVisuals == null)
            return;

        var visState = streamedData.animState.GetStreamedVisState<DrillVisStateData>();
        UpdateAnims(ref streamedData, ref inst, ref visState, dt);
        streamedData.animState.SetStreamedVisState(ref visState);
    }

    /// <summary>
    /// animTime counts time in the current status and restarts at 0 on a change. The visual toggles
    /// run only for DrillVisuals, which show the drill as running while it is on and in Mining or
    /// Extending.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateAnims(ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData,
        ref DrillInstance inst, ref DrillVisStateData state, float dt = 0f)
    {
        state.prevMachineStatus = state.newStatus;
        state.newStatus = inst.commonInfo.status;
        state.animTime = state.prevMachineStatus == state.newStatus ? state.animTime + dt : 0f;

        if (!(streamedData.machineVisuals is DrillVisuals))
            return;

        streamedData.ToggleOnOff(inst.isOn && (state.newStatus == MachineStatus.Mining || state.newStatus == MachineStatus.Extending));
        DrillVisuals.StaticUpdateStretchValue(ref streamedData, ref inst);
    }


    /// <summary>
    /// Adds UpdateStreamedVisuals to the per-update delegates after the base ones.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void CacheUpdateDelegates()
    {
        base.CacheUpdateDelegates();
        updateStates += UpdateStreamedVisuals;
    }

    /// <summary>
    /// Seeding both statuses with the current one makes UpdateAnims see no change, so animTime
    /// starts at 0 without a transition.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData, ref DrillInstance inst)
    {
        base.InitStreamingDataFunctions(ref streamedData, ref inst);

        var visState = new DrillVisStateData
        {
            prevMachineStatus = inst.commonInfo.status,
            newStatus = inst.commonInfo.status
        };
        UpdateAnims(ref streamedData, ref inst, ref visState);
        streamedData.animState.SetStreamedVisState(ref visState);
    }



    /// <summary>
    /// When there is no fuel type, -1 is saved.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void SaveStateData(ref DrillInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        base.SaveStateData(ref inst, ref saveData);
        saveData.extraData = new ExtraDrillSaveData
        {
            fuelType = inst.currentFuelInfo != null ? inst.currentFuelInfo.uniqueId : -1,
            fuelLeft = inst.fuelLeft,
            explosiveCooldown = inst.explosiveCooldown,
            stretchAmount = inst.stretchAmount,
            progress = inst.progress
        };
    }

    /// <summary>
    /// Saves whose extra data is not ExtraDrillSaveData keep the values set by the base load, and a
    /// fuel id of -1 loads as no fuel.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void LoadStateData(ref DrillInstance inst, in SaveState.BuildableSaveData saveData)
    {
        base.LoadStateData(ref inst, in saveData);
        if (!(saveData.extraData is ExtraDrillSaveData extra))
            return;

        inst.currentFuelInfo = extra.fuelType != -1 ? SaveState.GetResInfoFromId(extra.fuelType) : null;
        inst.fuelLeft = extra.fuelLeft;
        inst.explosiveCooldown = extra.explosiveCooldown;
        inst.stretchAmount = extra.stretchAmount;
        inst.progress = extra.progress;
    }




}
