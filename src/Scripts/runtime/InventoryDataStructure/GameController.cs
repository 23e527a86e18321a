/// <summary>
/// Static flags for read-only, multiplayer and competitive multiplayer modes, shared across the
/// whole process.
/// </summary>
public static class GameController {

    public static bool IsReadOnly;
    public static bool IsMultiplayer;
    public static bool isCompetitiveMultiplayer;
}
