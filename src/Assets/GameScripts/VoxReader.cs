/// <summary>
/// Holds one named integer constant.
/// </summary>
public static class VoxReader
{
    public const int VoxelandKit_blue = 6;
}
