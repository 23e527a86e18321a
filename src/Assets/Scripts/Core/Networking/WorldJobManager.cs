/// <summary>
/// Init only raises the static initialized flag; no code here lowers it.
/// </summary>
public static class WorldJobManager
{
    public static bool initialized;

    public static void Init()
    {
        initialized = true;
    }
}
