/*
 * Fill mode of the terrain manipulator. Each use call edits every voxel in a box around the last
 * aim hit to a fill value derived from logarithmicReductionBase. Box size scales with the gear
 * speed multiplier. Refresh shows the beam and the optional grid-snap target, and times the action
 * UI from startUsingTime and currentSize.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TerrainManipulator_FillMode : TerrainManipulatorMode
{
    public enum Shape
    {
        Sphere,
        Cube
    }

    [SerializeField] public GameObject mainObj;

    [Space(10)]
    [SerializeField] public float timeBetweenActions;
    [SerializeField] public GameObject aimBeam;
    [SerializeField] public GameObject gridAlignedAimTarget;

    public Shape _currentShape;
    public int _numTargetVoxels;
    public float startUsingTime;
    public bool isUsing = false;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Fill;
    public Shape currentShape => _currentShape;
    public override int numTargetVoxels => _numTargetVoxels;

    /// <summary>
    /// The time ratio is truncated before multiplying. For example, timeBetweenActions 2.5 with 10
    /// target voxels gives 2 * 10 = 20, and any value under 1.25 gives 0.
    /// </summary>
    public int currentSize => (int)(timeBetweenActions / 1.25f) * numTargetVoxels;

    public override void OnStopUsing()
    {

    }

    public override void OnTurnOff()
    {

    }

    public override void OnTurnOn()
    {

    }

    public override void OnUse(bool notFirstFrame, TerrainManipulator parentObj)
    {
        this.parentObj = parentObj;
        if (!notFirstFrame)
        {
            // Stamped only on the first frame of a use, with local game time.
            startUsingTime = Time.time;
            isUsing = true;
        }

        // modify terrain

        Vector3 pos = parentObj.lastAimHit.point;
        // Half-width of the edit box. For example, a multiplier of 9 gives (int)(4 / 2) = 2, so
        // the box spans pos ± 2 truncated on each axis.
        int speed = (int)((gearSpeedMultiplier - 5) / 2);
        Vector3Int intMin = new Vector3Int((int)(pos.x - speed), (int)(pos.y - speed), (int)(pos.z - speed));
        Vector3Int intMax = new Vector3Int((int)(pos.x + speed), (int)(pos.y + speed), (int)(pos.z + speed));
        // Fill value drops by 23 per unit of logarithmicReductionBase. For example, a base of 1
        // gives 161 - 23 = 138.
        TerrainData.EditVoxels(intMin, intMax, (int)(161 - logarithmicReductionBase * 23)); 
    }

    public override void Refresh(bool isUsing, bool isOn)
    {
        aimBeam.gameObject.SetActive(isOn);
        gridAlignedAimTarget.gameObject.SetActive(Settings.instance.GetValue<bool>("gridSnap") && isOn);

        float startTime = startUsingTime;
        // Unlike add mode, currentSize is added directly as seconds.
        float endTime = startUsingTime + currentSize;
        rightActionCancelable = Player.instance.networkedPlayer.isLocalPlayer;
        TerrainManipulator.ActionUI.GetActionUI().Refresh(this, Player.instance, startTime, endTime, isUsing, shouldEnableRightAction, false);
        TerrainManipulator.ActionUI.GetCancelUI().Refresh(this, Player.instance, startTime, Player.instance.networkedPlayer.isLocalPlayer, false);
    }
}
