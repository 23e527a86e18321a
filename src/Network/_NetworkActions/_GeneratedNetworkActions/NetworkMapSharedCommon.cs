/*
 * Resolves the id reported for a sender connection: the player's NetworkID, or an empty string
 * when no player holds that connection.
 */
using System.Runtime.CompilerServices;
using Mirror;

public static class NetworkMapSharedCommon
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetSerializablePlayerDisplayName(NetworkConnectionToClient sender)
	{
		if (NetworkMapSharedClient.Instance.TryGetPlayerForConnection(sender, out var player))
			return player.NetworkID;
		return string.Empty;
	}
}
