/// <summary>
/// Holds the Rewired player shared as the local player.
/// </summary>
public static class Core
{
    public static Rewired.Player localPlayer;
}
