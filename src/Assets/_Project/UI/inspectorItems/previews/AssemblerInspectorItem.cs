/*
 * Inspector panel for an assembler, with a serialized size, resource rows for the inputs and the
 * output, and a MachineStats block.
 */
using UnityEngine;

public class AssemblerInspectorItem : InspectorItem
{
    [SerializeField] public Vector2 _inspectorSize;

    public ResourceRow[] input;
    public ResourceRow output;

    public MachineStats machineStats;

    public override Vector2 inspectorSize { get { return _inspectorSize; } }

    public void Set(AssemblerInstance assembler)
    {
        
    }
}
