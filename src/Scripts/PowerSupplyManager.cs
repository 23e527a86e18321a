/*
 * Lazily created singleton component holding the next machine id, per-entry undistributed-power
 * flags, and a census of suppliers with the area each covers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerSupplyManager : MonoBehaviour
{
    public static PowerSupplyManager _instance;

    public static PowerSupplyManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PowerSupplyManager").AddComponent<PowerSupplyManager>();
            }
            return _instance;
        }
    }

    public int nextAvailableMachineId;
    /// <summary>
    /// readonly fixes which list each field refers to, not the list's contents.
    /// </summary>
    public readonly List<bool> powerIsUndistributed = new List<bool>();
    public readonly List<PowerSupplierInfo> powerSupplierCensus = new List<PowerSupplierInfo>();

    public struct PowerSupplierInfo
    {
        public Bounds coveredArea;
    }
}
