/// <summary>
/// Holds one global flag saying whether placing things is allowed.
/// </summary>
public static class BuildingSnapIndicator
{
    public static bool canPlaceThings;
}
