using UnityEngine;

[CreateAssetMenu(fileName = "VoxelMaterial_", menuName = "Voxel Terrain/Voxel Material")]
public class VoxelMaterial : ResourceInfo
{
    public static VoxelMaterial Air;
    public static VoxelMaterial Host;

    public int indexNumForDigDestroyEffects;
    public bool hasBreakdownElement;
}
