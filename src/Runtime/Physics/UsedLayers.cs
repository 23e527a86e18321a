/// <summary>
/// Unity layer indices (0–31) as constants. A mask is 1 &lt;&lt; layer, so Player gives 256.
/// </summary>
public static class UsedLayers
{
    public const int Default = 0;
    public const int Player = 8;
    public const int Interactable = 11;
    public const int CSG = 12;
    public const int Constructable = 21;
    public const int PlayerIgnoredDestructible = 25;
    public const int Snap = 26;
    public const int Destructible = 29;
}
