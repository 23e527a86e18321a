/*
 * Conveyor visuals component that holds a list of per-shape visual sets and a local powered flag,
 * which Localpower sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConveyorVisuals : MachineVisuals<ConveyorInstance, ConveyorDefinition>
{
    public List<BeltShapeVisuals> visuals;
    public bool localPowered;

    public void Localpower(bool powered)
    {
        localPowered = powered;
    }

    public override StreamedHologramData GenerateHologramData(
        ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData)
    {
        throw null;
    }
}
