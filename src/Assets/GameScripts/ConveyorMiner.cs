/*
 * Each ConveyorMiner adds itself to a shared static list when enabled and removes itself when
 * disabled. GetAllConveyorMiners returns that live list rather than a copy, so callers see later
 * enables and disables.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConveyorMiner : MonoBehaviour
{
    public class GridObject
    {
        public IMachineInstanceRef conveyorMineInstanceRef;
        public Bounds collisionBounds;
        public bool isCollecting;
    }

    public static List<ConveyorMiner> conveyorMiners = new List<ConveyorMiner>();

    public GridObject gridObj = new GridObject();

    public void OnEnable()
    {
        conveyorMiners.Add(this);
    }

    public void OnDisable()
    {
        // List.Remove drops only the first matching entry.
        conveyorMiners.Remove(this);
    }

    public static List<ConveyorMiner> GetAllConveyorMiners()
    {
        return conveyorMiners;
    }
}
