/// <summary>
/// Global switches for multiplayer menus and a fertilizer state override, which starts as _NOT_SET.
/// </summary>
public static class OrangeFertilizerSettings
{
    public static bool multiplayerMenus;
    public static FertilizerSettingsState OverrideState = FertilizerSettingsState._NOT_SET;
}
