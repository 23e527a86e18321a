/*
 * Remembers each networked player's selected toolbar index, overwriting any earlier value for that
 * player.
 */
using System.Collections.Generic;

public static class ServerToolbarManager
{
    public static Dictionary<NetworkedPlayer, int> selectedToolbarIndices = new Dictionary<NetworkedPlayer, int>();

    public static void UpdateToolbarForPlayer(NetworkedPlayer player, int selectedIndex)
    {
        selectedToolbarIndices[player] = selectedIndex;
    }
}
