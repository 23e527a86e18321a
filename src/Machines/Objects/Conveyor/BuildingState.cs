/// <summary>
/// Build check result: two flags, a bit mask, and bit constants for can-place and already-placed.
/// </summary>
public class BuildingState
{
  public const int CanPlaceMask = 1 << 0;
  public const int AlreadyPlacedMask = 1 << 1;

  public bool canBuild;
  public bool isValidBuild;
  public int buildMask;
}
