/*
 * Builder for structure pieces. After the base update, it casts a short ray from the camera
 * against the pickup and crate layers. For an untaken pickup whose prefab index is in range, it
 * places the hologram at the pickup's ground position and rotation, optionally tilts it to the
 * local slope, gets a map of free cells around it, and marks which tracked voxel positions need
 * clearing. A miss empties the tracked list. Build validity is the world grid overlap check.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class StructureBuilder : MachineInstanceDefaultBuilder
{
    public override bool needsSnapRaycasts => true;

    /// <summary>
    /// A tracked voxel position, and whether the last update found it not free.
    /// </summary>
    public class VoxelPosCheck
    {
        public Vector3Int pos;
        public bool needsClearing;
    }

    public readonly List<VoxelPosCheck> voxelPosCheckList = new List<VoxelPosCheck>();
    /// <summary>
    /// Replaced every update by GenerateGridCenteredOnPoint; its keys are offsets from the hologram
    /// bounds' minimum corner.
    /// </summary>
    public Dictionary<Vector3Int, int> free = new Dictionary<Vector3Int, int>();
    public float graspTimer;

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (myHolo != null)
        {
            HashSet<string> layerFilters = new HashSet<string>
            {
                "PicksUp",
                "CrateVolume"
            };

            var player = Player.instance;

            // The ray reaches at most 3 units; the layer mask comes from the two layer names.
            if (Physics.Raycast(new Ray(player.cam.transform.position, player.cam.transform.forward), out var hitData, 3f, LayerMask.GetMask(new List<string>(layerFilters).ToArray())))
            {
                var objPickup = hitData.collider.gameObject.GetComponentInParent<ObjectPickup>();
                if (objPickup != null && !objPickup.isTaken)
                {
                    int chkIndex = objPickup.chkIndex;
                    if (objPickup.prefabIndex >= 0 && objPickup.prefabIndex < ResourceStaticData._i.structurePrefabData.Length)
                    {
                        UnityDebugDrawer.ClearQueuedCommands();
                        var prefab = ResourceStaticData._i.structurePrefabData[objPickup.prefabIndex];
                        var scale = prefab.mSize;
                        var origin = objPickup.trans.position;
                        if (prefab.rotationSettings.conformOnHillWithAvg)
                        {
                            // For hill-conforming prefabs, the origin drops onto the map surface
                            // within 10 units below. If there is none, it moves to a surface
                            // within 10 units above; otherwise it stays at the pickup's position.
                            origin = Physics.Raycast(
                                    new Ray(origin, Vector3.down),
                                    out var newHitData,
                                    10f, GridHelpers.GetMapLayers()) ? newHitData.point :
                                Physics.Raycast(
                                    new Ray(objPickup.trans.position, Vector3.up),
                                    out newHitData,
                                    10f, GridHelpers.GetMapLayers()) ? newHitData.point :
                                objPickup.trans.position;
                        }
                        
                        var mainGridPos = GameManager.instance.WorldToGrid(origin);
                        var outerGridPos = GridHelpers.RoundGridPositionInProperDirection(mainGridPos, scale * GridConstants.oneSixthVerticalBuildOffsetHalf, true);
                        var chk = GameManager.instance.grid.chunkDatas[chkIndex];
                        // The starting rotation is that of the structure instance the pickup
                        // refers to.
                        var quat = MachineManager.instance.GetMachineList<StructureInstance, StructureDefinition>(MachineTypeEnum.Structure).myInstances[objPickup.instanceId].commonInfo.transform.rotation;
                        if (prefab != null && prefab.rotationSettings.shouldRotate)
                        {
                            float pitch = 0f;
                            float roll = 0f;

                            float calcPitch = prefab.rotationSettings.pitchSurfaceMatches ? WorldGrid.inst.CheckMaxLocalPitch(outerGridPos, scale) : 0f;
                            float calcRoll = prefab.rotationSettings.rollSurfaceMatches ? WorldGrid.inst.CheckMaxLocalRoll(outerGridPos, scale) : 0f;

                            
                            // Pitch applies only when its size reaches the trigger, and roll also
                            // needs its match flag; yaw is always kept. Example: calcPitch -7 with
                            // a trigger of 5 gives pitch -7, while calcRoll 3 with a trigger of 5
                            // gives roll 0.
                            if (Mathf.Abs(calcPitch) >= prefab.rotationSettings.minPitchAngleTrigger)
                            {
                                pitch = calcPitch;
                            }
                            if (prefab.rotationSettings.rollSurfaceMatches &&  Mathf.Abs(calcRoll) >= prefab.rotationSettings.minRollAngleTrigger)
                            {
                                roll = calcRoll;
                            }
                            quat = Quaternion.Euler(pitch, quat.eulerAngles.y, roll);
                        }

                        if (prefab.rotationSettings.conformOnHillWithAvg)
                        {
                            // The origin is snapped to half-point steps and then lowered by the
                            // height gap between the two grid positions: a main y of 10 and an
                            // outer y of 8 lower it by 2.
                            myHolo.position = origin.RoundVector3ToIncrements(GridConstants.halfPointOffset) - new Vector3(0, mainGridPos.y - outerGridPos.y, 0);
                        }
                        else
                        {
                            myHolo.position = outerGridPos.SimpleGridToWorldPositionNoHalfPointOffset();
                        }
                        myHolo.rotation = quat;

                        // Every axis of the scaled size is shrunk by 0.01 before the grid is
                        // generated.
                        GridHelpers.GenerateGridCenteredOnPoint(myHolo.position, scale * GridConstants.oneSixthVerticalBuild - Vector3.one * 0.01f, out var newRot, out var newCenter, out free, quat);
                        Vector3Int minGridAlignedPosition = newCenter.WorldToGridPositionNoHalfPointOffset();

                        GridHelpers.GetOriginalRBALBoundsValues(0, myHolo, out var origSize, out var origCenter);

                        origCenter += GridHelpers.GetGridPositionOffsetFromCenterRoundingInProperDirection(origSize);
                        // The original size is doubled and each axis is rounded to a whole number
                        // before it is turned into the bounds size.
                        var gridSize = (origSize * 2f);
                        gridSize.x = Mathf.RoundToInt(gridSize.x);
                        gridSize.y = Mathf.RoundToInt(gridSize.y);
                        gridSize.z = Mathf.RoundToInt(gridSize.z);
                        origCenter = origCenter.RoundVector3ToIncrements(0.25f);
                        
                        var newBounds = new BoundsInt(minGridAlignedPosition, gridSize.WorldToGridPositionNoHalfPointOffset());
                        foreach (var pos in voxelPosCheckList)
                        {
                            // GetValueOrDefault returns 0 for a missing key, so a position counts
                            // as needing clearing when it is absent from the map or mapped to 0.
                            pos.needsClearing = free.GetValueOrDefault(pos.pos - newBounds.min) == 0;
                        }
                        
                        
                        Debug.Log("freq " + minGridAlignedPosition + " " + gridSize + " " + origSize + " " + origCenter + " " + scale + " " + myHolo.scale);
                    
                        graspTimer = -1f;
                    }
                }
            }

            else
            {
                // This else belongs to the camera ray, so aiming at nothing empties the tracked
                // positions.
                voxelPosCheckList.Clear();
            }
        }
    }

    /// <summary>
    /// Sets up a throwaway instance at the candidate grid position and rotation for a snap test.
    /// Validity itself is decided only by the overlap check with a zero threshold.
    /// </summary>
    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        StructureInstance fakeInst = default;
        fakeInst.gridInfo.size = gridInfo.size;
        fakeInst.gridInfo.rotationIndex = gridInfo.rotationIndex;
        fakeInst.gridInfo.gridMin = gridInfo.gridMin;
        fakeInst.UpdateAndBindRotationInfoFromQuaternion(Quaternion.Euler(0f, (gridInfo.rotationIndex * 90f) % 360f, 0f));
        var retval = fakeInst.CanSnapToSnapPoints(GridHelpers.GetStructureGridLayer(curBuilderInfo.GetInstanceType()));
        
        return CheckBuildHasLEqualVoxelOverlapAndNoAABBGridOverlap(ref gridInfo, 0);
    }

    /// <summary>
    /// The threshold only matters as a flag: any value above 0 passes true as CheckCanBuild's third
    /// argument, and 0 passes false.
    /// </summary>
    public bool CheckBuildHasLEqualVoxelOverlapAndNoAABBGridOverlap(ref GridInfo gridInfo, int thresholdVoxelCount)
    {
        bool retval = WorldGrid.inst.CheckCanBuild(ref gridInfo, true, thresholdVoxelCount > 0);
        return retval;
    }

    public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
        bool tempInteractable = false;
        base.UpdatePlaceableInstanceVisibility(shouldShow, info, ref curHolo);

        DrawHologramVisPackageOrStructPkg(curHolo, shouldShow, ref tempInteractable);
    }
}
