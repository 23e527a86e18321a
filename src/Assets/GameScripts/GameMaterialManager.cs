/// <summary>
/// Fixed integer ids for six material kinds, numbered 0 to 5.
/// </summary>
public static class GameMaterialManager
{
    public const int DIRT_MAT_ID = 0;
    public const int STONE_MAT_ID = 1;
    public const int LODE_MAT_ID = 2;
    public const int WEIRD_MAT_ID = 3;
    public const int WET_MAT_ID = 4;
    public const int MYSTERY_GLOW_MAT_ID = 5;
}
