/// <summary>
/// Holds a constant key named for the player name setting.
/// </summary>
public static class PPKeys
{
    public const string SETTING_PLAYER_NAME = "SettingsPlayerNames";
}
