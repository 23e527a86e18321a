/// <summary>
/// Holds global menu state: whether the main menu is active and a last-loaded-from-host string.
/// </summary>
public static class Block_Menu
{
    public static bool mainMenuActive;
    public static string lastLoadedFromHost;
}
