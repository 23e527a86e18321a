/// <summary>
/// Global build flags and a player save context string.
/// </summary>
public static class Constants
{
    public static bool buildReqIsFree;
    public static bool allowGridDirection;
    public const string PLAYER_SAVE_CONTEXT_STRING = "player";
}
