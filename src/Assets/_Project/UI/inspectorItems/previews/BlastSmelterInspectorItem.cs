/*
 * Inspector panel for a blast smelter, with a serialized size and three resource rows for cycle
 * cost, cycle time and the last cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlastSmelterInspectorItem : InspectorItem
{
    [SerializeField] public Vector2 _inspectorSize;

    public ResourceRow cycleCost;
    public ResourceRow cycleTime;
    public ResourceRow lastCycle;

    public override Vector2 inspectorSize { get { return _inspectorSize; } }

    public void Set(BlastSmelterInstance smelter)
    {
        
    }
}
