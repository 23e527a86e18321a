/*
 * Mirror message carrying a sort response; ClientHandle settles the pending actions that match it.
 */
using System.Runtime.CompilerServices;
using Mirror;

public struct SortResponseMessage : NetworkMessage
{
	public SortInventoryResponseInfo info;

	public SortResponseMessage(SortInventoryResponseInfo info)
	{
		this.info = info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ClientHandle(SortResponseMessage message)
	{
		foreach (var player in NetworkMapSharedClient.Instance.players.Values)
		{
			if (player == null || player.pendingActions == null)
				continue;

			// Every player's pending actions are searched, so each player holding this actionID
			// has the entry removed and answered with the success flag; removal happens before
			// HandleResponse runs.
			if (player.pendingActions.TryGetValue(message.info.actionID, out var action))
			{
				player.pendingActions.Remove(message.info.actionID);
				action.HandleResponse(message.info.success);
			}
		}
	}
}
