/*
 * ScriptableObject asset, creatable from the asset menu, describing one voxel material's dig
 * effects, mining tier, crack health and type data, with static slots for the Air and Host
 * materials.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "VoxelMaterial_", menuName = "Voxel Terrain/Voxel Material")]
public class VoxelMaterial : ResourceInfo
{
    public static VoxelMaterial Air;
    public static VoxelMaterial Host;

    public int indexNumForDigDestroyEffects;
    public List<ResourceInfo> resourcesForDigDestroyEffects = new List<ResourceInfo>();
    public bool canBeDugChunkLike = true;
    public int miningTierReq;
    public bool facilityModule;
    public bool hasBreakdownElement;
    public int crackHealth = 1;
    public int typeID;
    public int durabilityPoints;
    public VoxelActionType actionType;
}
