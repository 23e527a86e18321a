/*
 * Add mode of the terrain manipulator: it builds up terrain around the aim point against a grid
 * lock plane. The first use with no locked plane only raycasts to place that plane. Later uses
 * collect nearby cells that are not yet full and push them up, both locally and through a network
 * command. Refresh syncs the beam, target and plane visuals with the gear speed. It also drives
 * the action and cancel UI timers from startUsingTime and currentSize.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TerrainManipulator_AddMode : TerrainManipulatorMode
{
    public enum Shape
    {
        Sphere,
        Cube
    }

    [SerializeField] public GameObject mainObj;

    [Space(10)]
    [SerializeField] public GameObject aimBeam;
    [SerializeField] public GameObject gridAlignedAimTarget;
    [SerializeField] public GameObject gridLockPlane;
    [SerializeField] public List<LockPlaneConfiguration> lockPlaneConfigurations;
    public int selectedLockPlaneConfigurationIndex = 0;
    /// <summary>
    /// The plane is stored as (normal.xyz, w), so points on it satisfy dot(normal, p) + w = 0.
    /// </summary>
    public Vector4 lockedPlane = new Vector4(0, 0, 0, 1);
    /// <summary>
    /// Holds 0 on the axis along the plane normal and 1 on the in-plane axes.
    /// </summary>
    public Vector3 planarMask = new Vector3(1, 1, 1);


    public Shape _currentShape;
    public int _numTargetVoxels;
    public float startUsingTime;
    public bool isUsing = false;
    public Vector3Int lastMinInt;
    public bool lockOutActionUI = false;

    public HashSet<Vector3Int> lastAffectedVoxels = new HashSet<Vector3Int>();

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Add;
    public LockPlaneConfiguration selectedLockPlaneConfiguration => lockPlaneConfigurations[selectedLockPlaneConfigurationIndex];
    public Vector3 planeNormal => new Vector3(lockedPlane.x, lockedPlane.y, lockedPlane.z);
    public Vector3 planeUp => selectedLockPlaneConfiguration.GetPlaneUp(planeNormal);

    public bool hasLockedPlane => selectedLockPlaneConfiguration.HasLockedPlane(lockedPlane);

    public Shape currentShape => _currentShape;
    public override int numTargetVoxels => _numTargetVoxels;

    /// <summary>
    /// Truncates the multiplier before scaling. For example, 5.7 gives 4 + 4 * 5 = 24, which
    /// Refresh divides by 4 into a 6-second action bar.
    /// </summary>
    public int currentSize => 4 + 4 * (int)(gearSpeedMultiplier);

    public override void OnStopUsing()
    {

    }

    public override void OnTurnOff()
    {

    }

    public override void OnTurnOn()
    {

    }

    public void SetLockPlane(Vector3 centerPosition)
    {
        SetLockPlane(centerPosition, selectedLockPlaneConfigurationIndex);
    }

    /// <summary>
    /// Example: with normal (0,1,0) and center (3,7,2), lockedPlane becomes (0,1,0,-7) and
    /// planarMask becomes (1,0,1). The normal is normalized first, so a configured normal of any
    /// length gives the same plane.
    /// </summary>
    public void SetLockPlane(Vector3 centerPosition, int configurationIndex)
    {
        selectedLockPlaneConfigurationIndex = configurationIndex;
        Vector3 normal = lockPlaneConfigurations[configurationIndex].normal.normalized;
        lockedPlane = new Vector4(normal.x, normal.y, normal.z, -Vector3.Dot(normal, centerPosition));
        planarMask = new Vector3(1 - Mathf.Abs(normal.x), 1 - Mathf.Abs(normal.y), 1 - Mathf.Abs(normal.z));
    }

    public override void OnUse(bool notFirstFrame, TerrainManipulator parentObj)
    {
        this.parentObj = parentObj;
        // Re-enables the action UI on every use call.
        lockOutActionUI = false;

        if (!hasLockedPlane)
        {

            RaycastHit hit;
            Ray ray = new Ray(Player.instance.cam.transform.position, Player.instance.cam.transform.forward);
            // The ray reaches range + 2 units and hits only layer 16. A miss just refreshes the
            // visuals with no plane set.
            if (!Physics.Raycast(ray, out hit, this.range + 2, 1 << 16))
            {
                Refresh(false, true);
                return;
            }

            // set grid lock plane
            SetLockPlane(hit.point);

            // The frame that sets the plane returns before editing, so terrain only starts
            // changing on a later use call.
            Refresh(false, true);
            return;
        }

        if (!notFirstFrame)
        {
            // Uses network time so the start stamp is on the networked clock.
            startUsingTime = (float)NetworkTime.time;
            isUsing = true;
        }


        parentObj.drawer.SetDigTargetsColor(Settings.instance.gridBuildHighlighted);
        // modify terrain

        Vector3 pos = parentObj.lastAimHit.point;
        // intMin is the floored-by-truncation corner of the aim box, and centerPt is that corner
        // offset by half a cell.
        Vector3 centerPt = GetMinMax(pos, out Vector3Int intMin, out Vector3Int intMax);

        List<TerrainCell> voxels = new List<TerrainCell>();

        float range = this.range;
        // Scans a cube of half-width range around intMin. It keeps cells whose rounded distance
        // from centerPt is at most range, which gives a roughly spherical region.
        for (int z = -(int)range; z <= range; z++)
            for (int y = -(int)range; y <= range; y++)
                for (int x = -(int)range; x <= range; x++)
                {
                    Vector3Int index = intMin + new Vector3Int(x, y, z);
                    float height = Mathf.Round(Vector3.Distance(centerPt, index));
                    if (height > range) continue;
                    // Cells are looked up one unit lower on each axis than the loop index.
                    // Out-of-grid lookups come back null and are skipped.
                    TerrainData.GetCellAtCoord(index - Vector3Int.one, out TerrainCell cell);
                    if (cell == null)
                        continue;
                    // Only cells with fillAmount under 225 are pushed up, which leaves nearly full
                    // cells alone.
                    if (cell.fillAmount < 225)
                        voxels.Add(cell);
                }

        // Applies the push locally first, then sends the same list to the server.
        TerrainData.LocalPushVoxelsUp(voxels);
        Player.instance.networkedPlayer.CmdPushVoxelsUp(voxels);
    }

    public void ResetActionUI()
    {
        startUsingTime = 0;
        isUsing = false;
    }

    public Vector3 GetGridAlignedCenter(Vector3 centerPt)
    {
        // Subtracts half a cell, truncates, then re-adds half a cell. For example, x = 3.9 gives
        // (int)3.4 = 3 and then 3.5. Truncation goes toward zero, so negative coordinates round
        // up.
        Vector3 minCorner = centerPt - Vector3.one * 0.5f;
        Vector3Int intMin = new Vector3Int((int)minCorner.x, (int)minCorner.y, (int)minCorner.z);
        return new Vector3(intMin.x, intMin.y, intMin.z) + Vector3.one * 0.5f;
    }

    public Vector3 GetMinMax(Vector3 centerPt, out Vector3Int intMin, out Vector3Int intMax)
    {
        // Speed is gearSpeedMultiplier - 5, clamped to 0..44 (89/2 in integer math). Example: at
        // speed 0 with centerPt.x = 10.3, intMin.x = (int)9.5 = 9, intMax.x = (int)10.5 = 10, and
        // the returned x is 9.5.
        int speed = (int)Mathf.Clamp((gearSpeedMultiplier - 5), 0, 89/2);
        intMin = new Vector3Int((int)(centerPt.x - speed - 0.8f), (int)(centerPt.y - speed - 0.8f), (int)(centerPt.z - speed - 0.8f));
        intMax = new Vector3Int((int)(centerPt.x + speed + 0.2f), (int)(centerPt.y + speed + 0.2f), (int)(centerPt.z + speed + 0.2f));
        return new Vector3(intMin.x, intMin.y, intMin.z) + Vector3.one * 0.5f;
    }

    public override void Refresh(bool isUsing, bool isOn)
    {
        aimBeam.gameObject.SetActive(isOn);
        gridAlignedAimTarget.gameObject.SetActive(Settings.instance.GetValue<bool>("gridSnap") && isOn);
        gridLockPlane.gameObject.SetActive(isOn);
        // Plane size grows by 2 per gear step above 5. For example, a multiplier of 7 gives a
        // scale of 14.
        gridLockPlane.transform.localScale = Vector3.one * (10 + 2 * (gearSpeedMultiplier - 5));
        gridLockPlane.transform.forward = planeNormal;

        // Configurations flagged changeOnLockSize override that size with a fixed scale of 6.
        if (selectedLockPlaneConfiguration.changeOnLockSize) gridLockPlane.transform.localScale = Vector3.one * 6f;

        // When locked out, both UIs are refreshed with a zero start and disabled flags, and the
        // timed refresh is skipped.
        if (lockOutActionUI)
        {
            TerrainManipulator.ActionUI.GetActionUI().Refresh(this, Player.instance, 0, false, false);
            TerrainManipulator.ActionUI.GetCancelUI().Refresh(this, Player.instance, 0, false, false);
            return;
        }

        float startTime = startUsingTime;
        // currentSize / 4 is integer division, so sizes 24 through 27 all give a 6-second bar.
        float endTime = startUsingTime + currentSize / 4;
        rightActionCancelable = Player.instance.networkedPlayer.isLocalPlayer;
        TerrainManipulator.ActionUI.GetActionUI().Refresh(this, Player.instance, startTime, endTime, isUsing, shouldEnableRightAction, false);
        TerrainManipulator.ActionUI.GetCancelUI().Refresh(this, Player.instance, startTime, Player.instance.networkedPlayer.isLocalPlayer, false);
    }
}
