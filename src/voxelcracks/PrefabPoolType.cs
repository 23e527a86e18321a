/// <summary>
/// Pool categories; VOXELCRACK is the only one.
/// </summary>
public enum PrefabPoolType
{
    VOXELCRACK
}
