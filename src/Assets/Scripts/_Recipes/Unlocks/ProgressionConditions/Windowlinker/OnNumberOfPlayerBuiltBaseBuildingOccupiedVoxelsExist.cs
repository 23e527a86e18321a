/*
 * Quest condition that counts base-building placements by occupied area. Init subscribes to the
 * server's machine-placed event. For each host-side success whose builder has a face-snap profile
 * and the configured objectType, it adds to progress. Evaluate passes once progress reaches
 * amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnNumberOfPlayerBuiltBaseBuildingOccupiedVoxelsExist : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnNumberOfPlayerBuiltBaseBuildingOccupiedVoxelsExist";
        }
    }

    [Tooltip("Which types of base building pieces to count")]
    [SerializeField] public BuilderInfo.SnapObjectType objectType;
    [Tooltip("How many objects should be placed by the player for this to complete.\nNote this uses the area of each object - so a 5x5 Platform will count as 25")]
    [SerializeField] public int amount;

    public override void Init()
    {
        NetworkGameServer.s_OnSynchronizedMachinePlaced.AddListener((result, serverSynchronizedMachinePlaceData) =>
        {
            // Only SUCCESS_HOST results count, so every other placement result adds nothing.
            if (result != SynchronizedMachinePlaceResult.SUCCESS_HOST) return;

            int multyplyBy = 1;

            // machineId is cast and used directly as an index into the builders array.
            var builder = BuilderInfo.builders[(int)serverSynchronizedMachinePlaceData.machineId];
            if (builder.faceSnapDataProfile == null) return;
            if (builder.objectType != objectType) return;

            // Builders using snap voxel types add their voxel footprint, e.g. 25 for a 5x5
            // platform; all other builders add 1.
            if (builder.useBuildSnapVoxelType)
            {
                multyplyBy = builder.voxelsOccupied.Length;
            }

            progress += 1 * multyplyBy;
        });
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted) return true;

        bool pass = progress >= amount;

        return pass;
    }

    public override bool showProgressBar => true;

    public override int progressMax => amount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
