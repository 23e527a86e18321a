// Stand-in for Voxeland's component types that a rebuild marks dirty (named without a namespace by its callers).
public enum VoxelandComponentTypes
{
    Mesh,
}
