/// <summary>
/// Holds one global flag, canBeLoadedIntoMachines, that all readers share.
/// </summary>
public static class Block_Database_UI_Menu
{
    public static bool canBeLoadedIntoMachines;
}
