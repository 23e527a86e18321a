/// <summary>
/// Fixed grid offsets: half a cell, one sixth of a cell's height, and half of that, which is 1/12.
/// </summary>
public static class GridConstants
{
    public const float halfPointOffset = 0.5f;
    public const float oneSixthVerticalBuild = 1f / 6f;
    public const float oneSixthVerticalBuildOffset = oneSixthVerticalBuild;
    public const float oneSixthVerticalBuildOffsetHalf = oneSixthVerticalBuild / 2f;
}
