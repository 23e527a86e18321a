public class LevelWorkspace
{
    public VoxelManager voxelManager;
}
