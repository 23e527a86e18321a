/*
 * Inspector panel for an accumulator with a size set in the inspector; Set passes the accumulator
 * to machineStats, which must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;


public class AccumulatorInspector : InspectorItem
{
    [SerializeField] public Vector2 _inspectorSize;

    public MachineStats machineStats;

    public override Vector2 inspectorSize { get { return _inspectorSize; } }

    public void Set(AccumulatorInstance accumulator)
    {
        machineStats.SetAccumulatorStats(accumulator);
    }
}
