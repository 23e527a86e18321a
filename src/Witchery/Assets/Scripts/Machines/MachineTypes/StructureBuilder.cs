using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class StructureBuilder : MachineInstanceDefaultBuilder
{
    public override bool needsSnapRaycasts => true;

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (placeholderRbalVisualSource != null)
        {
            HashSet<string> layerFilters = new HashSet<string>
            {
                "PicksUp",
                "CrateVolume"
            };

            var player = Player.instance;

            if (SimpleRay.Raycast(player.myInteract.interactCamTra, out var hitData, 3f, layerFilters, false, in rayFilter))
            {
                var objPickup = hitData.collider.gameObject.GetComponentInParent<ObjectPickup>();
                if (objPickup != null && !objPickup.isTaken)
                {
                    int chkIndex = objPickup.chkIndex;
                    if (objPickup.prefabIndex >= 0 && objPickup.prefabIndex < ResourceStaticData._i.structurePrefabData.Length)
                    {
                        UnityDebugDrawer.ClearQueuedCommands();
                        var prefab = ResourceStaticData._i.structurePrefabData[objPickup.prefabIndex];
                        var scale = GameManager.gm.structure.UnpackMBounds(prefab.mSize);
                        var origin = objPickup.trans.position;
                        if (prefab.rotationSettings.conformOnHillWithAvg)
                        {
                            origin = SimpleRay.Raycast(
                                    new Ray(origin, Vector3.down),
                                    out var newHitData,
                                    10f, GridHelpers.GetMapLayers(), true, rayFilter) ? newHitData.point :
                                SimpleRay.Raycast(
                                    new Ray(objPickup.trans.position, Vector3.up),
                                    out newHitData,
                                    10f, GridHelpers.GetMapLayers(), true, rayFilter) ? newHitData.point :
                                objPickup.trans.position;
                        }
                        
                        var mainGridPos = GameManager.instance.grid.WorldToGrid(origin);
                        var outerGridPos = GridHelpers.RoundGridPositionInProperDirection(mainGridPos, scale * GridConstants.oneSixthVerticalBuildOffsetHalf, true);
                        var chk = GameManager.gm.chunk.GetChunkObject(chkIndex);
                        var quat = GameManager.gm.structure.definition.instances[objPickup.instanceId].commonInfo._transform.rotation;
                        if (prefab != null && prefab.rotationSettings.shouldRotate)
                        {
                            float pitch = 0f;
                            float roll = 0f;

                            float calcPitch = prefab.rotationSettings.pitchSurfaceMatches ? GameManager.instance.grid.CheckMaxLocalPitch(outerGridPos, scale) : 0f;
                            float calcRoll = prefab.rotationSettings.rollSurfaceMatches ? GameManager.instance.grid.CheckMaxLocalRoll(outerGridPos, scale) : 0f;

                            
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
                            placeholderRbalVisualSource.position = origin.RoundVector3ToIncrements(GridConstants.halfPointOffset) - new Vector3(0, mainGridPos.y - outerGridPos.y, 0);
                        }
                        else
                        {
                            placeholderRbalVisualSource.position = outerGridPos.SimpleGridToWorldPositionNoHalfPointOffset();
                        }
                        placeholderRbalVisualSource.rotation = quat;

                        GridHelpers.GenerateGridCenteredOnPoint(placeholderRbalVisualSource.position, scale * GridConstants.oneSixthVerticalBuild - Vector3.one * 0.01f, out var newRot, out var newCenter, out free, quat);
                        Vector3Int minGridAlignedPosition = newCenter.WorldToGridPositionNoHalfPointOffset();

                        GridHelpers.GetOriginalRBALBoundsValues(0, placeholderRbalVisualSource.rbalVisuals, out var origSize, out var origCenter);

                        origCenter += GridHelpers.GetGridPositionOffsetFromCenterRoundingInProperDirection(origSize);
                        var gridSize = (origSize * 2f);
                        gridSize.x = Mathf.RoundToInt(gridSize.x);
                        gridSize.y = Mathf.RoundToInt(gridSize.y);
                        gridSize.z = Mathf.RoundToInt(gridSize.z);
                        origCenter = origCenter.RoundVector3ToIncrements(0.25f);
                        
                        var newBounds = new BoundsInt(minGridAlignedPosition, gridSize.WorldToGridPositionNoHalfPointOffset());
                        foreach (var pos in voxelPosCheckList)
                        {
                            pos.needsClearing = free.GetAtGridPosition(pos.pos - newBounds.min) == 0;
                        }
                        
                        
                        Debug.Log("freq " + minGridAlignedPosition + " " + gridSize + " " + origSize + " " + origCenter + " " + scale + " " + placeholderRbalVisualSource.rbalVisuals.GetMargin());
                    
                        graspTimer = -1f;
                    }
                }
            }

            else
            {
                voxelPosCheckList.Clear();
            }
        }
    }

    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        StructureInstance fakeInst = default;
        fakeInst.gridInfo.dimensions = gridInfo.dimensions;
        fakeInst.gridInfo.rotationIndex = gridInfo.rotationIndex;
        fakeInst.gridInfo.startCorner = gridInfo.startCorner;
        fakeInst.UpdateAndBindRotationInfoFromQuaternion(Quaternion.Euler(0f, (gridInfo.rotationIndex * 90f) % 360f, 0f));
        var retval = fakeInst.CanSnapToSnapPoints(GridHelpers.GetStructureGridLayer(gridInfo.machineType));
        
        return CheckBuildHasLEqualVoxelOverlapAndNoAABBGridOverlap(ref gridInfo, 0);
    }

    public bool CheckBuildHasLEqualVoxelOverlapAndNoAABBGridOverlap(ref GridInfo gridInfo, int thresholdVoxelCount)
    {
        bool retval = gridInfo.CheckNoGridOverlapInsideDimensionsWithVoxelOverlapThreshold(thresholdVoxelCount);
        return retval;
    }

    public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
        bool tempInteractable = false;
        base.UpdatePlaceableInstanceVisibility(shouldShow, info, ref curHolo);

        DrawHologramVisPackageOrStructPkg(curHolo, shouldShow, ref tempInteractable);
    }
}
