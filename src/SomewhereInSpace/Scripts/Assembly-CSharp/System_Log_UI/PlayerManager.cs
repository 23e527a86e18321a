/// <summary>
/// Gives the local player's network id as the display name, or an empty string when there is no
/// player or no networked player.
/// </summary>
public static class PlayerManager
{
    public static string LocalPlayerDisplayName => Player.instance != null && Player.instance.networkedPlayer != null ? Player.instance.networkedPlayer.NetworkID : string.Empty;
}
