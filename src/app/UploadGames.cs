/// <summary>
/// Holds a static player id string that stays empty until something assigns it.
/// </summary>
public static class UploadGames
{
    public static string playerId = "";
}
