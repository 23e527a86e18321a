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

    public enum DrillAudioSrcs
    {
        Idle,
        MiningOre
    }

    public const int blastSound = 1;



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Drill;
    }





    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override FunctionContainerForMachineInstance<DrillInstance> CreateResourceContainerImplementation()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void InitInstance(ref DrillInstance newInstance)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnBuild(MachineInstanceRef<DrillInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        throw null;
    }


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

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void RotateBy(ref DrillInstance inst, int amount)
    {
        throw null;
    }

    [Serializable]
    public struct DrillVisStateData
    {
        public MachineStatus prevMachineStatus;
        public MachineStatus newStatus;
        public float animTime;
    }








    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool UpdateAudioState(ref DrillInstance inst, ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static MachineStatus GetUpdatedStatus(in DrillInstance inst, out ResourceInfo targetResource)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<DrillInstance, DrillDefinition> func)
    {
        throw null;
    }




    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateStreamedVisuals(ref DrillInstance inst, ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData, float dt)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateAnims(ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData,
        ref DrillInstance inst, ref DrillVisStateData state, float dt = 0f)
    {
        throw null;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void CacheUpdateDelegates()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData, ref DrillInstance inst)
    {
        throw null;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void SaveStateData(ref DrillInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void LoadStateData(ref DrillInstance inst, in SaveState.BuildableSaveData saveData)
    {
        throw null;
    }




}
