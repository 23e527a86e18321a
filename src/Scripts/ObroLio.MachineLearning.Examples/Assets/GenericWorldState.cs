/*
 * Holds world state: a linked list of machines, a mass transit manager and two flags. It also
 * offers helpers for flooring positions and testing for water.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericWorldState
{
    public LinkedList<MachineInstance> MachineList = new LinkedList<MachineInstance>();
    public MassTransitManager MassTransitManager = new MassTransitManager();
    public bool doesContainBlocks;
    public bool canEraseThisFrame;

    public static Vector3Int FloorToInt(Vector3 pos)
    {
        return Vector3Int.FloorToInt(pos);
    }

    public static bool IsLevelPositionInWater(Vector3 pos)
    {
        // Only points below sea level count as water; a point exactly at sea level does not.
        return pos.y < SeaLevelDepthController.instance.seaLevel;
    }
}
