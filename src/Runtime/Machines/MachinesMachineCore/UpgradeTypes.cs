using NaughtyAttributes;
using RFUniverse;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Unity.Mathematics;

public enum UpgradeType
{
    InventorySize,
    CraftingSpeed,
    MiningDrillSpeed,
    StackInserterSize,
    WalkSpeed,
    PickaxeSpeed,
    TerraformAdd,
    TerraformFill,
    TerraformFlatten,
    TerraformSubtract,
    TerraformTunnel,
    TerraformSlopedTunnel,
    TerraformSpeed,
    ToolbarSize,
    ToolbarRows,
    EchosketchRange,
    CableLengthIncrease,
    HVCCableLengthIncrease,
    JumpHeight,
    FreeCoresUtilizationMining,
    FreeCoresUtilizationSmelting,
    FreeCoresUtilizationThreshing,
    FreeCoresUtilizationAssembling,
    FreeCoresUtilizationPowerOutput,
    CoreOptimization,
    CoolantEfficiency,
    AccumulatorDensity,
    PowerOutput,
    VoltageStepperConsumption,
    ElectricDrillPowerConsumption,
    ElectricThresherPowerConsumption,
    ElectricSmelterPowerConsumption,
    ElectricAssemblerPowerConsumption,
    SkyhookTravelSpeed,
    AssemblerSpeed,
    SmelterSpeed,
    ThresherSpeed,
    CrankConnect,
    BiofuelEfficiency,
    MassCollect,
    MassErase,
    ExplosiveTier,
    RailRunSpikeUsage,
    RailRunOperatingTime,
    RailRunBatchSize,
    MachineOverclocking,
    TechDeactivation,
    CoreOptimizationPurple,
    BlastSmelterMultiples,
    BlastDrillMultiples,
    BlastSmelterIterations,

    NUM_UPGRADE_TYPES
}
