/*
 * Cable visuals whose hologram data is monorail hologram data built from the cable's definition
 * and this prefab.
 */
using UnityEngine;

public class TransitCableVisuals : MachineVisuals<TransitCableInstance, TransitCableDefinition>
{
    public MonorailTrackMesh myTrackMesh;
    public bool wasVisible;
    public CableInfo visuals;

    public override StreamedHologramData GenerateHologramData(ref StreamedMachineData<TransitCableInstance, TransitCableDefinition> visData) => new MonorailHologramData { railDef = visData.type, railPrefab = this };
}
