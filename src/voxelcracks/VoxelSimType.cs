/// <summary>
/// Two cases: Indestructible is 0 and Destructible is 1.
/// </summary>
public enum VoxelSimType
{
    Indestructible,
    Destructible
}
