using System.Collections.Generic;
using UnityEngine;

public class ConveyorVisuals : MachineVisuals<ConveyorInstance, ConveyorDefinition>
{
    public List<BeltShapeVisuals> visuals;

    public override StreamedHologramData GenerateHologramData(
        ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData)
    {
        throw null;
    }
}
