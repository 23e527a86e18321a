/*
 * Terrain manipulator mode that digs: each use asks the PlayerDigger singleton to dig at the
 * parent's last aim hit point, and the on state shows or hides its visual object.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainManipulator_SubtractMode : TerrainManipulatorMode
{
    [SerializeField] public GameObject mainObj;

    public int _numTargetVoxels;
    public bool isUsing = false;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Subtract;
    public override int numTargetVoxels => _numTargetVoxels;

    public override void OnUse(bool notFirstFrame, TerrainManipulator parentObj)
    {
        // Stored before the digger check, so the parent is recorded even when no digger exists.
        this.parentObj = parentObj;
        isUsing = true;
        if (PlayerDigger.instance == null)
            return;
        PlayerDigger.DigResultInfo digResultInfo = default;
        // Passes range * 2 + 1 as the area argument, so a range of 2 becomes 5; the result struct
        // is discarded after the call.
        PlayerDigger.instance.DigArea(parentObj.lastAimHit.point, range * 2 + 1, true, TerrainManipulator.MOLE_DIG_STRENGTH, -1, true, ref digResultInfo);
    }

    public override void OnStopUsing()
    {
        isUsing = false;
    }

    public override void OnTurnOff()
    {
        isUsing = false;
    }

    public override void OnTurnOn()
    {

    }

    /// <summary>
    /// Only isOn is read here; the isUsing parameter shadows the field, which is left as it was.
    /// </summary>
    public override void Refresh(bool isUsing, bool isOn)
    {
        if (mainObj != null)
        {
            mainObj.SetActive(isOn);
        }
    }
}
