/// <summary>
/// Scene build indices for the main scene (1) and the FX mesh scene (2).
/// </summary>
public enum OrangeBuildIndex
{
    VoxelFactorySceneMain = 1,
    VoxelFactorySceneFXMesh = 2,
}
