/*
 * Lazily created singleton that records lightning strikes as grid points, each optionally tied to
 * a hit machine. In this code, strikes are only ever added to the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningBoltManager
{
    public struct Strike
    {
        public Vector3Int point;
        public GenericMachineInstanceRef hitMachine;
    }

    public static LightningBoltManager _instance;

    public static LightningBoltManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LightningBoltManager();
            }
            return _instance;
        }
    }

    public List<Strike> strikes = new List<Strike>();

    public void SpawnStrikeAtPoint(Vector3Int point, GenericMachineInstanceRef hitMachine = default)
    {
        // An omitted hitMachine is stored as its default value.
        strikes.Add(new Strike { point = point, hitMachine = hitMachine });
    }
}
