using System;
using GPUInstancer;

[Serializable]
public class PlantMeshes
{
    public ResourceInfo associatedResource;
    public GPUInstancerPrefabPrototype prototype;
}

public enum MachineTypeEnum
{
    NONE,
    Assembler,
    Beacon,
    Chest,
    Conveyor,
    Drill,
    Floor,
    Inserter,
    LightSticks,
    LightningRod,
    Planter,
    PowerGenerator,
    ResearchCore,
    ProductionTerminal,
    SolarPanel,
    SonarScanner,
    Smelter,
    Stairs,
    TeleporterPad,
    Thresher,
    TransitCable,
    TransitDepot,
    TransitPole,
    WaterWheel,
    Accumulator,
    HighVoltageCable,
    VoltageStepper,
    Explosive,
    ResourceGate,
    RepairableElevator,
    MemoryTree,
    Structure,
    BlastSmelter,
    GENERIC_ENTITY_DATA,
    MARKER_STABILIZER,

    NUMBER_OF_TYPES,
    INVALID_TYPE,
}
